/*
 * A popup view with no controller that answers false to IsOverlapFocus; it adds nothing beyond
 * these overrides.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using UnityEngine;

namespace Brarorix.Concept.Menu.Empty
{
	public class EmptyView :  BaseView, IEmptyView
	{

		public override IUIController GetCurrrentController()
		{
			return null;
		}

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }
        
        public override bool IsOverlapFocus()
        {
            return false;
        }
    }
}
