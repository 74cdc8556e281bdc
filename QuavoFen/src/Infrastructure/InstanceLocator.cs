/*
 * Creates one MainViewModel when the locator is constructed and exposes it through the settable
 * Main property.
 */
using QuavoFen.ViewModels;

namespace QuavoFen.Infrastructure
{
    public class InstanceLocator
    {
        public MainViewModel Main { get; set; }

        public InstanceLocator()
        {
            Main = new MainViewModel();
        }
    }
}
