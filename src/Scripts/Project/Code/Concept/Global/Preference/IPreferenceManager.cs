/*
 * Saves and loads values by string key. LoadValue's fallback parameter defaults to default(T).
 */
using Brarorix.Injectro.Core;
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.Preference
{
    public interface IPreferenceManager: IBean
    {
        void SaveValue<T>(string key, T value);

        T LoadValue<T>(string key, T defaultValue = default(T));

        void EmergencySave();
    }
}
