/*
 * Hooks around serialization. The two hooks that take fsData by ref may replace the data itself.
 */
using System;

namespace FullSerializer {
    public interface fsISerializationCallbacks {
        void OnBeforeSerialize(Type storageType);

        void OnAfterSerialize(Type storageType, ref fsData data);

        void OnBeforeDeserialize(Type storageType, ref fsData data);

        void OnAfterDeserialize(Type storageType);
    }
}
