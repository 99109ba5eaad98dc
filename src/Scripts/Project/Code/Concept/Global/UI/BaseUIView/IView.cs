/*
 * View contract: open, close and focus changes, plus its current IUIController, its GameObject,
 * its ViewType, and whether it overlaps focus.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Common.BaseUIClasses
{
    public interface IView: IBean
    {
        void Open();
        void Close();

        void OnFocus();

        void OnFocusLost();

        IUIController GetCurrrentController();

        GameObject GetGameObject();
        ViewType GetViewType();
        
        bool IsOverlapFocus();
        
    }
}
