namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// Disabled is 0, so an unassigned field reads as Disabled.
    /// </summary>
    public enum SpecialOfferType
    {
        Disabled = 0,
        GreenBg = 100,
        YellowBg = 200,
        BlueBg = 300,
        
    }
}
