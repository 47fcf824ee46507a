/*
 * A screen labelled Emulator Ultra that adds nothing to AppCompatActivity.
 */
using Android.App;

namespace EmulatorUltra
{
    [Activity(Label = "Emulator Ultra", Theme = "@style/Theme.Design")]
    public class EUActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
    }
}
