/*
 * Serializable pairing of a language with the font to show it in.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Global.Localization
{
    [Serializable]
    public class LanguageParametrs
    {
        public LanguageType LanguageType;
        public Font LanguageFont;
    }
}
