namespace TelreRen.Mobile.Forms.ViewDrive
{
}
