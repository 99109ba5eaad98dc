namespace FullSerializer {
    public enum fsMemberSerialization {
        /// <summary>
        /// Only members marked with the [fsProperty] attribute will be serialized. This is the default option.
        /// </summary>
        OptIn,

        /// <summary>
        /// Only members explicitly marked with [fsIgnore] will not be serialized.
        /// </summary>
        OptOut,

        /// <summary>
        /// OptIn is 0 and Default is 2, so default(fsMemberSerialization) is OptIn, not Default.
        /// </summary>
        Default
    }
}
