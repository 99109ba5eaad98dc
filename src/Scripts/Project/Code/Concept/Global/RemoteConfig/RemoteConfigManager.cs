/*
 * Serves tuning values from a fixed dictionary, converting each stored object to the requested
 * type with the invariant culture. Listeners subscribe to a load notice that Start raises once.
 * The event controller is created in PostResolved, after injection supplies the scene manager, so
 * AddListener and RemoveListener must not run before then. Listeners added after Start never get
 * the notice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.RemoteConfig
{
    /// <summary>
    /// The game's tuning parameters. No remote config service is reached: the config is the local values below,
    /// loaded from the start; OnLoadRemoteConfigEvent tells the listeners so once the beans have started.
    /// </summary>
    [Singleton]
    public class RemoteConfigManager : MonoBehaviour, IRemoteConfigManager, IPostResolved
    {
        [Inject]
        private ILoadSceneManager loadSceneManager;

        /// <summary>
        /// Whole numbers are stored as long and fractions as double, and Convert converts across
        /// types. GetDoubleValue on MobQuantity gives 1.0, and GetLongValue on MobHealth gives 1.
        /// </summary>
        private readonly Dictionary<RemoteConfigParameterName, object> values = new Dictionary<RemoteConfigParameterName, object>
        {
            { RemoteConfigParameterName.MobHealth, 1d },
            { RemoteConfigParameterName.MobDamage, 1d },
            { RemoteConfigParameterName.MobQuantity, 1L },
            { RemoteConfigParameterName.CameraAcceleration, 1d },
            { RemoteConfigParameterName.CameraFlinch, 1d },
            { RemoteConfigParameterName.AudienceNumber, 0L },
            { RemoteConfigParameterName.IsSystemLanguage, true },
            { RemoteConfigParameterName.IsAutoAttack, true }
        };

        private EventController<OnLoadRemoteConfigEvent> eventController;

        public void PostResolved()
        {
            // Passing true subscribes to scene unload, so listeners added in Scene context are
            // dropped on each unload while Global ones stay.
            eventController = new EventController<OnLoadRemoteConfigEvent>(loadSceneManager, true);
        }

        public long GetLongValue(RemoteConfigParameterName parameterName)
        {
            // A name missing from the dictionary throws KeyNotFoundException. A double is rounded
            // to the nearest even number on ties, so 2.5 would give 2.
            return Convert.ToInt64(values[parameterName], CultureInfo.InvariantCulture);
        }

        public double GetDoubleValue(RemoteConfigParameterName parameterName)
        {
            return Convert.ToDouble(values[parameterName], CultureInfo.InvariantCulture);
        }

        public string GetStringValue(RemoteConfigParameterName parameterName)
        {
            return Convert.ToString(values[parameterName], CultureInfo.InvariantCulture);
        }

        public bool GetBoolValue(RemoteConfigParameterName parameterName)
        {
            return Convert.ToBoolean(values[parameterName], CultureInfo.InvariantCulture);
        }

        public void AddListener(OnLoadRemoteConfigEvent baseEvent, Action<OnLoadRemoteConfigEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(OnLoadRemoteConfigEvent baseEvent, Action<OnLoadRemoteConfigEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private void Start()
        {
            eventController.RaiseEvent(new OnLoadRemoteConfigEvent());
        }
    }
}
