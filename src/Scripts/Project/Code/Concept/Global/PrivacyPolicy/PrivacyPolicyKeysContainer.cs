/*
 * Consent key; the stored string PPolicy differs from the field name.
 */
using UnityEngine.Serialization;

namespace Brarorix.Concept.Global
{
    public static class PrivacyPolicyKeysContainer
    {
        public const string PrivacyPolicyAcceptedKey = "PPolicy";
    }
}
