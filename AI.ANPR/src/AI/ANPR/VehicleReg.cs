/*
 * Declares vehicle categories and numeric result codes.
 */
namespace AI.ANPR
{
    using Anpr.Engine;
    using HidLibrary;
    using System.Management;
    using System.Windows.Forms;

    public enum EnumVehicleType
    {
        Unknown,
        Oto,
        Moto
    }

    /// <summary>
    /// Only Success is zero; every other code is negative, so any negative value means failure.
    /// </summary>
    public enum ErrCode
    {
        KernelLoading = -3,
        KernelError = -2,
        KeyCodeError = -4,
        PlateNotFound = -1,
        Success = 0,
        TimeOut = -5,
        UnknowError = -6
    }
}
