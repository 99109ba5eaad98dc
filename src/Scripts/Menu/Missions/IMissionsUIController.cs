/*
 * Missions controller bean handling line selection and download, mission switching by direction,
 * the start clicks, and the tutorial shop and free-gems video clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Missions
{
    public interface IMissionsUIController : IUIController, IBean
    {
        void MissionsLineClicked(MissionsLine line);

        void LineDownloadClicked(MissionsLine line);

        void ChangeMission(bool toRight);

        void StartClicked();
        void StartCurrentRound();
        void TutorialShopClicked();
        void FreeGemsForVideoClick();
    }
}
