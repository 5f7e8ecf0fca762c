/*
 * Shows a 300-by-300 barcode encoding the Schueler instance's email and Kennwort, plus a localized
 * description text.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    public partial class QRCodeXamlPage : ContentPage
    {
        public QRCodeXamlPage()
        {
            InitializeComponent ();
            // Base64 contains no semicolons, so the first ';' in the barcode value always ends the
            // encoded email.
            var qrCode = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Schueler.Instance.email));

            barcode.BarcodeValue = qrCode + ";" + Schueler.Instance.Kennwort;
            barcode.BarcodeOptions.Width = 300;
            barcode.BarcodeOptions.Height = 300;
            textlabel.Text = L10n.Localize("QRDescription");
        }    
    }
}
