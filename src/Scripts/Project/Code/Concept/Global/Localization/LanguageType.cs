/*
 * Supported languages. None is -1, so default(LanguageType) is En (0), not None.
 */
namespace Brarorix.Concept.Global.Localization
{
    public enum LanguageType
    {
        None = -1,
        
        En = 0,
        Bn = 100,
        Es = 200,
        It = 300,
        Ko = 500,
        Ms = 600,
        De = 700,
        Nl = 800,
        Pt = 900,
        Ru = 1000,
        Tr = 1100,
        Fr = 1200,
        Ur = 1300
    }
}
