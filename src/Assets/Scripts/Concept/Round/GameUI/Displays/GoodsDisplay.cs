/*
 * Shows the integer value of one chosen goods type as text, painting once after injection and
 * again on each change event for that type.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class GoodsDisplay : MonoBehaviour, IPostResolved
    {
        [Inject] private IGoodsManager goodsManager;

        private Text text;
        
        public GoodsType Type;

        /// <summary>
        /// -1 makes the first refresh write the text for any non-negative value; after that the
        /// text is written only when the value changes.
        /// </summary>
        private int displayedValue = -1;
        
        public void PostResolved()
        {
            text = GetComponent<Text>();
            
            OnGoodsChange();
            
            goodsManager.AddListener<int>(Type, eventBase => OnGoodsChange(), EventContextType.Scene);
        }

        private void OnGoodsChange()
        {
            int value = goodsManager.GetGoodsValue<int>(Type);
            
            if (value != displayedValue)
            {
                text.text = value.ToString();    
                
                displayedValue = value;
            }
        }
    }
}
