// Stand-in for the Lottie.Forms package: the view that plays a Lottie animation file.
// Nothing is drawn; it keeps the file name and whether it is playing.
using Xamarin.Forms;

namespace Lottie.Forms
{
    /// <summary>
    /// A view playing the animation in the named file.
    /// </summary>
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), null,
                propertyChanged: OnAutoPlaySettingChanged);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), false,
                propertyChanged: OnAutoPlaySettingChanged);

        /// <summary>
        /// Loop and Speed are only stored in this stub and nothing reads them, so after Play
        /// IsPlaying stays true until Pause, whereas Lottie itself plays at the given speed and a
        /// non-looping animation stops at its end.
        /// </summary>
        public static readonly BindableProperty LoopProperty =
            BindableProperty.Create(nameof(Loop), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty SpeedProperty =
            BindableProperty.Create(nameof(Speed), typeof(float), typeof(AnimationView), 1f);

        private static readonly BindablePropertyKey IsPlayingPropertyKey =
            BindableProperty.CreateReadOnly(nameof(IsPlaying), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty IsPlayingProperty = IsPlayingPropertyKey.BindableProperty;

        /// <summary>
        /// The animation's file name, e.g. "empty.json".
        /// </summary>
        public string Animation
        {
            get { return (string)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool Loop
        {
            get { return (bool)GetValue(LoopProperty); }
            set { SetValue(LoopProperty, value); }
        }

        public float Speed
        {
            get { return (float)GetValue(SpeedProperty); }
            set { SetValue(SpeedProperty, value); }
        }

        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            private set { SetValue(IsPlayingPropertyKey, value); }
        }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        private static void OnAutoPlaySettingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (AnimationView)bindable;
            if (view.AutoPlay && !string.IsNullOrEmpty(view.Animation))
            {
                view.Play();
            }
        }
    }
}
