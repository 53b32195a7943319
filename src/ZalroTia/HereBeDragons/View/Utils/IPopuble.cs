/*
 * Popups open with data, where both accept and cancel callbacks default to null.
 */
using System;

namespace ZalroTia.HereBeDragons.View.Utils
{
    internal interface IPopuble
    {
        void Open(PopupData popupData, Action acceptCallback = null, Action cancelCallback = null);
        void Close();
    }
}
