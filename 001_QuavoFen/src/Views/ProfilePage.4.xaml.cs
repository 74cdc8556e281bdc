using Firebase.Storage;
using FontAwesome;
using QuavoFen.Ci;
using QuavoFen.LanguageTable;
using QuavoFen.MarkUpExtention;
using QuavoFen.Models;
using QuavoFen.Services;
using Microcharts;
using Microcharts.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        private string MyPhoneNumer;
        readonly string ProfileImageStorage = "HelpMeStorage";
        readonly string ProfileImageStorageChild = "ProfilePicture";
        readonly string ProfileImageStorageChild2 = "jpg";
        List<Placedata> PlaceDatas;
        List<AddParameter> placeDataP;
        public ProfilePage() {
            InitializeComponent();
            FindNumber();
            UpdateValue();
        }
        public void Drawlist(List<AddParameter> PlaceDataP) {
            if (PlaceDataP.Count == 1) {
                AddNumber.HeightRequest = 80;
                AddHeight.Height = 4;
                AddNumber.Margin = new Thickness(0, 8, 0, 0);
            }
            flowListView.FlowItemsSource = null;
            flowListView.FlowColumnTemplate = new DataTemplate(() => {
                ColumnDefinition Col1 = new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) };
                RowDefinition Row1 = new RowDefinition { Height = new GridLength(10, GridUnitType.Star) };
                Image img = new Image
                {
                    Source = new EmbeddedImage() { ResourceId = "QuavoFen.Images.star.png" },
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.AspectFit,
                    
                };
                Grid gd = new Grid();
                gd.ColumnDefinitions.Add(Col1);
                gd.RowDefinitions.Add(Row1);
                
                gd.Children.Add(img);
                return gd;
            });
            flowListView.FlowItemsSource = PlaceDataP;

            
        }
        public async void FindNumber() {
            MyPhoneNumer = await SecureStorage.GetAsync("PhoneNumber");
            
        }
        public void ReDraw() {
            PlaceDatas = new List<Placedata>();
            placeDataP = new List<AddParameter>();
            WebClient client = new WebClient();
            Uri ServerURI = new Uri(App.ServerIp + "/api/HelpMeDB/readTxtdata2?");
            client.DownloadDataCompleted += ReceiveData;
            var data = new
            {
                Method = "select_where",
                DataBase = "HelpMeDB",
                Controller = "Placedatas",
                ReComment = Settings.Instance.RecommentNum,
                Location = Settings.Instance.Location,
                PlaceNumber = MyPhoneNumer
            };


            string Sendtext = Newtonsoft.Json.JsonConvert.SerializeObject(data);
            client.UploadStringAsync(ServerURI, Sendtext);
        }
        public async void ReceiveData(Object Sender, DownloadDataCompletedEventArgs e) {
            string receivetext = Encoding.UTF8.GetString(e.Result);
            List<Placedata> PL = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Placedata>>(receivetext);
            PlaceDatas = PL;
            var entries = new List<Microcharts.ChartEntry>
            {
                 new ChartEntry(1)
                {

                }
            };
            try {
                foreach (var data in PlaceDatas) {
                    entries.Add(new ChartEntry((float)data.ReComment)
                    {
                        Label = data.PlaceName,
                        ValueLabel = data.PlaceReference,
                        Color = SKColor.Parse("#FFEB07"),

                    });
                    placeDataP.Add(new AddParameter
                    {
                        PlaceName = data.PlaceName,
                        PlacePhoneNumber = data.PlaceNumber,
                        ReComment = data.ReComment,
                        Location = Settings.Instance.Location,
                        Rank = data.Id
                    });
                }
            }
            catch {
                await DisplayAlert(Language.Notice, Language.notLogin, Language.ok);
            }
            var chart = new Microcharts.BarChart()
            {
                Entries = entries,
                MaxValue = placeDataP[0].ReComment,

            };
            chart.LabelOrientation = Orientation.Horizontal;
            chart.ValueLabelOrientation = Orientation.Horizontal;
            chart.Entries.ElementAt(1).Color = SKColor.Parse("#5AD428");
            Chart.Chart = chart;

            Drawlist(placeDataP);

        }
        public async void UpdateValue() {
            
            var Data = new
            {
                PhoneNum = await SecureStorage.GetAsync("PhoneNumber")
            };

            string Sendtext = Newtonsoft.Json.JsonConvert.SerializeObject(Data);
            byte[] databytes = Encoding.UTF8.GetBytes(Sendtext);
            WebClient webClient = new WebClient();
            webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
            webClient.Headers[HttpRequestHeader.ContentLength] = databytes.Length.ToString();
            webClient.UploadDataCompleted += ReceiveProfileImageResult;

            webClient.UploadDataAsync(new Uri(App.ServerIp + "/api/HelpMeDB/DownloadProfile?"), databytes);
        }

        void ReceiveProfileImageResult(Object Sender, UploadDataCompletedEventArgs e) {
            
            string receivetext = Encoding.UTF8.GetString(e.Result);
            if (receivetext == "null") {

            }
            else {
                Profile_Image.IsVisible = false;
                ProfileImage_first.Source = FileUrlPath.getUrl(receivetext);
            }
        }
        public async void ShowGallery(object sender, EventArgs args) {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported) {
                await DisplayAlert("Photos not Supported", ":( Permission not granted to photos.", "OK");
                return;
            }
            var file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
            {
                SaveMetaData = false,
                CompressionQuality = 40,
                RotateImage = false,
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxHeightWidth = 800
            });
            if (file == null)
                return;
            Profile_Image.IsVisible = false;
            ProfileImage_first.Source = ImageSource.FromStream(() => file.GetStream());
            Stream imageStream = file.GetStream();
            FirebaseStorageReference FBS = new FirebaseStorage(ProfileImageStorage).Child(ProfileImageStorageChild);
            var item = ProfileImageStorageChild + DateTime.Now.Day + DateTime.Now.Millisecond.ToString() + "." + ProfileImageStorageChild2;

            var task = FBS.Child(item)
                .PutAsync(imageStream);
            try {
                string result = await task;
                await ReceiveResult(sender, result, item);
            }
            catch (Exception ex) {
                await DisplayAlert("Fail", ex.ToString(), "ok");
            }
        }
        async Task ReceiveResult(object sender, string result, string item) {
            var FilePath = ProfileImageStorageChild + "/" + item;
            if (result == null) {
                await DisplayAlert("", Language.imgFail, Language.ok);
            }
            else {
                WebClient client = new WebClient();
                client.Credentials = new NetworkCredential("<username>", "<password>");
                client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                client.UploadStringCompleted += ReceiveDbResult;
                client.UploadStringAsync(
                    new Uri(App.ServerIp + "/api/HelpMeDB/readTxtdata?"),
                    "{\"Method\":\"updateProfileImg\",\"DataBase\":\"HelpMeDB\",\"Controller\":\"Placedatas\",\"FilePath\":\"" + FilePath + "\"" +
                    ",\"PhoneNumber\":\"" + MyPhoneNumer + "\"}");
            }
            


        }
        public async void ReceiveDbResult(Object Sender, UploadStringCompletedEventArgs e) {
            await DisplayAlert(Language.Notice, Language.imgChange, Language.ok);
        }
    }
}
