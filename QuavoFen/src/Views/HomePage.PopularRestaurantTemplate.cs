using Xamarin.Forms;
using Xamarin.Forms.Internals;
using QuavoFen.MarkUpExtention;

namespace QuavoFen.Views
{
	public partial class HomePage : TabbedPage {
		private sealed partial class PopularRestaurantTemplate {
			/// <summary>
			/// The elements whose name scopes and resources the card looks in, nearest first.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Builds one restaurant card: a one-cell grid holding the rating row, the photo, then
			/// the name and address, stacked top to bottom in the order children are added.
			/// </summary>
			internal  object LoadDataTemplate() {
				Grid grid = new Grid(){Padding=new Thickness(10.000000, 10.000000, 10.000000, 10.000000)};
				// A fresh name scope per card keeps names inside one card from clashing with other
				// cards or the page.
				NameScope.SetNameScope(grid, new NameScope());
				grid.ColumnDefinitions.Add(new ColumnDefinition(){Width=GridLength.Star});
				grid.RowDefinitions.Add(new RowDefinition(){Height=GridLength.Star});
				TapGestureRecognizer tap = new TapGestureRecognizer();
				// The card's own binding context is the restaurant, so the command is taken from
				// the list's binding context instead; if "MyPopularList" is not found in any
				// parent scope the source is null.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext. RestaurantCommand", source: FindByName("MyPopularList")));
				// The tapped restaurant's IdEmpresa becomes the command parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IdEmpresa");
				grid.GestureRecognizers.Add(tap);
				StackLayout frame = new StackLayout(){BackgroundColor=Color.White, Padding=new Thickness(3.000000, 3.000000, 3.000000, 3.000000)};
				frame.SetValue(Grid.ColumnProperty, 0);
				frame.SetValue(Grid.RowProperty, 0);
				StackLayout card = new StackLayout(){BackgroundColor=Color.White};
				StackLayout rankingLayout = new StackLayout(){Orientation=StackOrientation.Horizontal, HorizontalOptions=LayoutOptions.EndAndExpand};
				Label _label2_10 = new Label();
				// A Ranking of 4 shows as "4 / 5".
				BindingBase _bindingbase2_15 = new Binding("Ranking", stringFormat: "{0} / 5");
				_label2_10.SetBinding(Label.TextProperty, _bindingbase2_15);
				// The cast throws if FindResource returns null, so the "colorTitle" key must exist
				// on a parent or in the application resources.
				_label2_10.TextColor = (Color)FindResource("colorTitle");
				_label2_10.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				rankingLayout.Children.Add(_label2_10);
				Image star = new Image();
				star.Source = (ImageSource)new EmbeddedImage(){ResourceId="QuavoFen.Images.star.png"}.ProvideValue(null);
				star.HeightRequest = 20.000000;
				star.WidthRequest = 20.000000;
				rankingLayout.Children.Add(star);
				card.Children.Add(rankingLayout);
				Image photo = new Image();
				photo.SetBinding(Image.SourceProperty, "FotoPerfil");
				photo.HeightRequest = 100.000000;
				photo.WidthRequest = 100.000000;
				card.Children.Add(photo);
				StackLayout details = new StackLayout(){HorizontalOptions=LayoutOptions.FillAndExpand, VerticalOptions=LayoutOptions.FillAndExpand, BackgroundColor=Color.White, Padding=new Thickness(2.000000, 2.000000, 2.000000, 2.000000)};
				Label _label2_19 = new Label();
				BindingBase _bindingbase2_20 = new Binding("NombreComercial");
				_label2_19.SetBinding(Label.TextProperty, _bindingbase2_20);
				_label2_19.TextColor = (Color)FindResource("primaryColor");
				_label2_19.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				_label2_19.HorizontalTextAlignment = TextAlignment.Center;
				details.Children.Add(_label2_19);
				Label _label2_21 = new Label();
				BindingBase _bindingbase2_22 = new Binding("Direccion");
				_label2_21.SetBinding(Label.TextProperty, _bindingbase2_22);
				_label2_21.TextColor = (Color)FindResource("colorDescription");
				_label2_21.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
				_label2_21.FontAttributes = FontAttributes.Italic;
				_label2_21.HorizontalTextAlignment = TextAlignment.Center;
				details.Children.Add(_label2_21);
				card.Children.Add(details);
				frame.Children.Add(card);
				grid.Children.Add(frame);
				return grid;
			}

			/// <summary>
			/// Parents are searched in the order parentValues holds them and the first match wins;
			/// returns null when no scope has the name.
			/// </summary>
			private object FindByName(string name) {
				foreach (object parent in parentValues) {
					BindableObject bindable = parent as BindableObject;
					if (bindable == null)
						continue;
					INameScope nameScope = NameScope.GetNameScope(bindable);
					object found = nameScope?.FindByName(name);
					if (found != null)
						return found;
				}
				return null;
			}

			/// <summary>
			/// Element resources are checked before application resources, so a key set on a parent
			/// overrides the application-wide one.
			/// </summary>
			private object FindResource(string key) {
				object value;
				foreach (object parent in parentValues) {
					VisualElement element = parent as VisualElement;
					if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
						return value;
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				return null;
			}
		}
	}
}
