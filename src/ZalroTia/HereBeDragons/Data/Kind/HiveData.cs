/*
 * Holds two string lists, members and actions, which the constructor creates empty. The getters
 * return the live lists, so callers fill them in place.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Kind
{
    public class HiveData
    {
        private List<string> _members;
        private List<string> _actions;

        public HiveData()
        {
            _members = new List<string>();
            _actions = new List<string>();
        }

        public List<string> Members
        {
            get
            {
                return _members;
            }
        }

        public List<string> Actions
        {
            get
            {
                return _actions;
            }
        }
    }
}
