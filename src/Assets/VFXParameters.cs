namespace Brarorix.Concept.Common.VisualEffects
{
    /// <summary>
    /// What an effect is asked for: the effect's Type and the ID of its instance (the same ID drives the same instance).
    /// </summary>
    public class VFXParameters
    {
        public string Type;
        public int ID;

        public VFXParameters()
        {

        }

        public VFXParameters(string type, int id)
        {
            Type = type;
            ID = id;
        }

        public VFXParameters Set(string type)
        {
            Type = type;
            return this;
        }

        public VFXParameters Set(string type, int id)
        {
            Type = type;
            ID = id;
            return this;
        }
    }
}
