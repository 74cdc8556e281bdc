/*
 * Adds two pieces of the home page: a camera button handler and the item template for the best
 * list. The handler pushes a barcode scanner, waits for a code, then pops the scanner and shows
 * the text in an alert. The template builds one tappable card per list item, bound to its ranking,
 * photo, name and address. Card colors are looked up by key, first in the page's resources, then
 * in the application's.
 */
using System;
using QuavoFen.MarkUpExtention;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace QuavoFen.Views {
    public partial class HomePage : TabbedPage {

        private async void Camara_Clicked(object sender,EventArgs e) {
            var scanPage = new ZXingScannerPage();
            await Navigation.PushAsync( scanPage );

            // The handler is attached only after PushAsync has completed, so it is in place before
            // the scan result is handled.
            scanPage.OnScanResult += ( result ) => {
                // Reading stops at the first code, so one scan closes the scanner once.
                scanPage.IsScanning = false;
                // Popping the page and showing the alert are marshalled to the main thread,
                // because they are UI operations and the scan callback is not assumed to run
                // there.
                Device.BeginInvokeOnMainThread( async ( ) => {
                    await Navigation.PopAsync();
                    await DisplayAlert( "Scanned Barcode", result.Text, "OK" );
                } );
            };
        }
        private DataTemplate CreateBestListItemTemplate() {
            // The factory runs once for each item view the list creates, so every card gets its
            // own controls and bindings, which resolve against that item's BindingContext.
            return new DataTemplate( ( ) => {
                var grid = new Grid { Padding = new Thickness( 10 ) };
                grid.ColumnDefinitions.Add( new ColumnDefinition { Width = GridLength.Star } );
                grid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Star } );

                var tap = new TapGestureRecognizer();
                // The source is MyBestList, so the command is looked up through the list's binding
                // context, not through the item the card shows.
                tap.SetBinding( TapGestureRecognizer.CommandProperty, new Binding( "BindingContext. RestaurantCommand", source: MyBestList ) );
                // This binding has no source, so it reads IdEmpresa from the tapped item and hands
                // it to the command as its parameter.
                tap.SetBinding( TapGestureRecognizer.CommandParameterProperty, "IdEmpresa" );
                grid.GestureRecognizers.Add( tap );

                var frame = new StackLayout { BackgroundColor = Color.White, Padding = new Thickness( 3 ) };
                Grid.SetColumn( frame, 0 );
                Grid.SetRow( frame, 0 );

                var card = new StackLayout { BackgroundColor = Color.White };

                var rankingLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                var rankingLabel = new Label {
                    TextColor = GetResourceColor( "colorTitle" ),
                    FontSize = Device.GetNamedSize( NamedSize.Small, typeof( Label ) )
                };
                // For example, a Ranking of 4 shows as "4 / 5".
                rankingLabel.SetBinding( Label.TextProperty, "Ranking", stringFormat: "{0} / 5" );
                rankingLayout.Children.Add( rankingLabel );
                var star = new Image {
                    Source = (ImageSource)new EmbeddedImage { ResourceId = "QuavoFen.Images.star.png" }.ProvideValue( null ),
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                rankingLayout.Children.Add( star );
                card.Children.Add( rankingLayout );

                var photo = new Image { HeightRequest = 100, WidthRequest = 100 };
                photo.SetBinding( Image.SourceProperty, "FotoPerfil" );
                card.Children.Add( photo );

                var details = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    Padding = new Thickness( 2 )
                };
                var nameLabel = new Label {
                    TextColor = GetResourceColor( "primaryColor" ),
                    FontSize = Device.GetNamedSize( NamedSize.Small, typeof( Label ) ),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                nameLabel.SetBinding( Label.TextProperty, "NombreComercial" );
                details.Children.Add( nameLabel );
                var addressLabel = new Label {
                    TextColor = GetResourceColor( "colorDescription" ),
                    FontSize = Device.GetNamedSize( NamedSize.Micro, typeof( Label ) ),
                    FontAttributes = FontAttributes.Italic,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                addressLabel.SetBinding( Label.TextProperty, "Direccion" );
                details.Children.Add( addressLabel );
                card.Children.Add( details );

                frame.Children.Add( card );
                grid.Children.Add( frame );
                return grid;
            } );
        }

        /// <summary>
        /// Page resources win when both dictionaries hold the key. A key found in neither gives
        /// Color.Default. A stored value that is not a Color makes the cast throw.
        /// </summary>
        private Color GetResourceColor( string key ) {
            object value;
            if( Resources != null && Resources.TryGetValue( key, out value ) ) {
                return (Color)value;
            }
            if( Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue( key, out value ) ) {
                return (Color)value;
            }
            return Color.Default;
        }
    }
}
