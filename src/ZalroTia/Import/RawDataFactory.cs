// Base of the design-table factories: loads the rows of one table and turns them into game data.
// A table is the JSON file Resources/<row class>Database.json (the name of its Google2u database class, e.g.
// KindRawDatabase.json), shaped like that class: { "KindRaw": [ { "ID": "ID_Mankind", ... }, ... ] }.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace ZalroTia.Import
{
    public abstract class RawDataFactory<TRaw, TData> where TRaw : IRawData
    {
        private bool _isCreatedOnEachCall;
        private List<string> _ids = new List<string>();
        private Dictionary<string, TRaw> _rawDatas = new Dictionary<string, TRaw>();
        private Dictionary<string, TData> _concreteDatas = new Dictionary<string, TData>();

        /// <summary>
        /// When isCreatedOnEachCall is true, every GetConcreteData call builds a new object from its row
        /// (combat data that each combat changes, texts in the current language). Otherwise ImportData builds
        /// the object of every row once, in row order, and all callers share it.
        /// </summary>
        protected RawDataFactory(bool isCreatedOnEachCall)
        {
            _isCreatedOnEachCall = isCreatedOnEachCall;
        }

        protected abstract TData CreateConcreteData(string id, TRaw rawData);

        /// <summary>
        /// Empty text cells read as "" and empty list cells as empty lists, missing or null alike.
        /// </summary>
        protected void ImportData()
        {
            string tableName = typeof(TRaw).Name + "Database";
            TextAsset table = Resources.Load<TextAsset>(tableName);
            if (table == null)
            {
                throw new FileNotFoundException("Design table Resources/" + tableName + ".json is missing.");
            }

            List<TRaw> rows = JsonSerializer.Deserialize<Dictionary<string, List<TRaw>>>(table.text)[typeof(TRaw).Name];
            foreach (TRaw row in rows)
            {
                foreach (var property in typeof(TRaw).GetProperties())
                {
                    if (property.GetValue(row) == null && property.PropertyType == typeof(string))
                    {
                        property.SetValue(row, string.Empty);
                    }
                    else if (property.GetValue(row) == null && property.PropertyType.IsGenericType)
                    {
                        property.SetValue(row, Activator.CreateInstance(property.PropertyType));
                    }
                }
                _ids.Add(row.ID);
                _rawDatas.Add(row.ID, row);
            }

            if (!_isCreatedOnEachCall)
            {
                foreach (string id in _ids)
                {
                    _concreteDatas.Add(id, CreateConcreteData(id, _rawDatas[id]));
                }
            }
        }

        /// <summary>
        /// An unknown id gives the default (null).
        /// </summary>
        public TData GetConcreteData(string id)
        {
            if (_isCreatedOnEachCall)
            {
                return _rawDatas.TryGetValue(id, out TRaw rawData) ? CreateConcreteData(id, rawData) : default(TData);
            }
            return _concreteDatas.TryGetValue(id, out TData concreteData) ? concreteData : default(TData);
        }

        /// <summary>
        /// An unknown id gives the default (null).
        /// </summary>
        public TRaw GetRawData(string id)
        {
            return _rawDatas.TryGetValue(id, out TRaw rawData) ? rawData : default(TRaw);
        }

        /// <summary>
        /// The ids in the order of the table's rows.
        /// </summary>
        public List<string> AllConcreteIdList()
        {
            return _ids;
        }
    }
}
