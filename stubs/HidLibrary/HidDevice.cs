// Stand-in for the HidLibrary package (USB HID devices), which NuGet does not serve here.
// HidKeyReader only names the type, so the class has no members.
namespace HidLibrary
{
    public class HidDevice
    {
    }
}
