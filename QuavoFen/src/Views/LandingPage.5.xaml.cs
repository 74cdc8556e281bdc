using QuavoFen.Models;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    public partial class LandingPage : ContentPage

    {
    }
}
