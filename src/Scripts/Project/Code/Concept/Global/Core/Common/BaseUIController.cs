/*
 * Base for UI controllers that keeps IsOpened through OnOpen and OnClose. Overrides must call base
 * to keep that flag, and the focus hooks are empty.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.BaseUIClasses
{
    public abstract class BaseUIController : MonoBehaviour, IUIController
    {
        protected bool IsOpened;

        public virtual void OnOpen()
        {
            IsOpened = true;
        }

        public virtual void OnClose()
        {
            IsOpened = false;
        }

        public virtual void OnFocus()
        {
        }

        public virtual void OnFocusLost()
        {
        }
    }
}
