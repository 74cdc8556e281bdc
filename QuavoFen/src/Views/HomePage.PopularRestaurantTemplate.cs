/*
 * Builds, in code, the view tree for one popular-restaurant card: a padded grid with its own name
 * scope, holding a white stack with the ranking and star, the photo, and the centred name and
 * address. Text and image bindings take their values from the card's binding context. The tap
 * command is found through FindByName, and the colours through FindResource. Both helpers search
 * parentValues in order, so that array must be filled before LoadDataTemplate runs.
 */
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
			/// Each call returns a new grid, so no view is shared between cards.
			/// </summary>
			internal  object LoadDataTemplate() {
				Grid grid = new Grid(){Padding=new Thickness(10)};
				// A separate name scope keeps names registered inside one card apart from the
				// page's and other cards' names.
				NameScope.SetNameScope(grid, new NameScope());
				grid.ColumnDefinitions.Add(new ColumnDefinition(){Width=GridLength.Star});
				grid.RowDefinitions.Add(new RowDefinition(){Height=GridLength.Star});
				TapGestureRecognizer tap = new TapGestureRecognizer();
				// The command is read from the element named "MyPopularList", not from the item,
				// and the tapped item's IdEmpresa is passed as its parameter.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext. RestaurantCommand", source: FindByName("MyPopularList")));
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IdEmpresa");
				grid.GestureRecognizers.Add(tap);
				StackLayout frame = new StackLayout(){BackgroundColor=Color.White, Padding=new Thickness(3)};
				frame.SetValue(Grid.ColumnProperty, 0);
				frame.SetValue(Grid.RowProperty, 0);
				StackLayout card = new StackLayout(){BackgroundColor=Color.White};
				StackLayout rankingLayout = new StackLayout(){Orientation=StackOrientation.Horizontal, HorizontalOptions=LayoutOptions.EndAndExpand};
				Label rankingLabel = new Label();
				// For a Ranking of 4 the label reads "4 / 5".
				rankingLabel.SetBinding(Label.TextProperty, "Ranking", stringFormat: "{0} / 5");
				// If no parent or application resource has this key, FindResource returns null and
				// this cast to Color throws.
				rankingLabel.TextColor = (Color)FindResource("colorTitle");
				rankingLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				rankingLayout.Children.Add(rankingLabel);
				Image star = new Image();
				star.Source = (ImageSource)new EmbeddedImage(){ResourceId="QuavoFen.Images.star.png"}.ProvideValue(null);
				star.HeightRequest = 20;
				star.WidthRequest = 20;
				rankingLayout.Children.Add(star);
				card.Children.Add(rankingLayout);
				Image photo = new Image();
				photo.SetBinding(Image.SourceProperty, "FotoPerfil");
				photo.HeightRequest = 100;
				photo.WidthRequest = 100;
				card.Children.Add(photo);
				StackLayout details = new StackLayout(){HorizontalOptions=LayoutOptions.FillAndExpand, VerticalOptions=LayoutOptions.FillAndExpand, BackgroundColor=Color.White, Padding=new Thickness(2)};
				Label nameLabel = new Label();
				nameLabel.SetBinding(Label.TextProperty, "NombreComercial");
				nameLabel.TextColor = (Color)FindResource("primaryColor");
				nameLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				nameLabel.HorizontalTextAlignment = TextAlignment.Center;
				details.Children.Add(nameLabel);
				Label addressLabel = new Label();
				addressLabel.SetBinding(Label.TextProperty, "Direccion");
				addressLabel.TextColor = (Color)FindResource("colorDescription");
				addressLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
				addressLabel.FontAttributes = FontAttributes.Italic;
				addressLabel.HorizontalTextAlignment = TextAlignment.Center;
				details.Children.Add(addressLabel);
				card.Children.Add(details);
				frame.Children.Add(card);
				grid.Children.Add(frame);
				return grid;
			}

			private object FindByName(string name) {
				// The first element whose name scope returns a non-null match wins; elements that
				// are not bindable or have no scope are skipped.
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

			private object FindResource(string key) {
				object value;
				foreach (object parent in parentValues) {
					VisualElement element = parent as VisualElement;
					if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
						return value;
				}
				// Application resources are checked only after every parent misses, so a parent
				// entry overrides an application entry with the same key.
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				return null;
			}
		}
	}
}
