namespace Assets.Code.Framework
{
    /// <summary>
    /// Graphics grade of the device, worked out by CSPhoneLevel from the GPU vendor and model.
    /// Low is the default, so an unknown device gets the cheapest effects.
    /// </summary>
    public enum PhoneLevel
    {
        ePL_Low = 0,
        ePL_Middle = 1,
        ePL_High = 2,
    }
}
