/*
 * Seven kinds of serialized value. Array is first, so it is the default.
 */
namespace FullSerializer {
    public enum fsDataType {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
