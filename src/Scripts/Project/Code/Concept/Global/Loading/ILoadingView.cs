/*
 * Loading screen view extending IView with two text setters and a background sprite setter.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Loading
{
    public interface ILoadingView: IView
    {
        void SetMissionText(string message);
        void SetDownText(string message);

        void SetLoadingBackground(Sprite background);
    }
}
