/*
 * Component on a UI Text that takes its font from the localization manager after injection and
 * again on every language change. In PostResolved it also replaces the text, if the whole text
 * exactly matches a ksDiff key, with that key's value. Later language changes update only the
 * font, not the text.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Localization
{
    [RequireComponent(typeof(Text))]
    [PostResolveDependency(typeof(ILocalizationManager))]
    public class LocalizedFont : MonoBehaviour, IPostResolved
    {
        [SerializeField]
        private bool inGlobalContext;
        [Inject]
        private ILocalizationManager localizationManager;

        private Text uiText;

        public void PostResolved()
        {
            uiText = gameObject.GetComponent<Text>();
            Debug.Log("====> LocalizedFont.PostResolved111 =="+ uiText.text);

            ApplyFont();
            // Exact, case-sensitive match on the whole text; unmatched text stays unchanged.
            if (ksDiff.ContainsKey(uiText.text)) {
                uiText.text = ksDiff[uiText.text];
            }

   
                
            // inGlobalContext chooses Global or Scene context for the listener; Scene is the
            // manager's own default.
            localizationManager.AddListener(new LanguageChangedEvent(), (LanguageChangedEvent languageEvent) => {
                ApplyFont();
            }, inGlobalContext ? EventContextType.Global : EventContextType.Scene);
        }

        

        private void ApplyFont()
        {
            uiText.font = localizationManager.GetFontForCurrentLanguage();
        }

        /// <summary>
        /// Public, static and mutable, so every instance shares this one table.
        /// </summary>
        public static Dictionary<string, string> ksDiff = new Dictionary<string, string>()
        {
            {"OFF","损耗"},
{"GO","去任务"},
{"NEOPLACE","新地方"},
{"Boss","外星老大"},
{"FREE","免费"},
{"Main","要地"},
{"Protect the survivor","保护幸存者"},
{"Looks like there's no trace of survivors on the floor. Better check the next floor.","看起来这里没有幸存者的痕迹。 最好检查下一层楼。"},
{"PULSE RIFLE","脉冲步枪"},
{"UPGRADE","升级"},
{"NEW","新的"},
{"BRONZE CRATE","青铜箱"},
{"NOT ENOUGH GEMS","钻石不足"},
{"DO YOU WANT TO BUY MORE?","你想买更多吗？"},
{"LEVEL UP!!!","升级了!!!"},
{"CONGRATULATIONS!","祝贺！"},
{"YOUR ENERGY HAS BEEN REFILLED!","你的能量已经被重新填满了！"},
{"POWER:","能量:"},
{"ONE TIME OFFER!","一次性优惠！"},
            
        };
    }
}
