/*
 * Home view: sets the news count, shows one news item by index with image and texts, and turns on
 * a new-trophies image.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Home
{
    public interface IHomeView : IView, IBean
    {
        void SetNewsCount(int count);

        void SetNews(Sprite image, string header, string description, int newsIndex);

        void ActivateNewTrophiesImage();
    }
}
