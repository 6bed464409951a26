/*
 * Supplies the paywall base class with its endpoint and a way to display a paywall. One lazily
 * created instance holds the endpoint. ShowPaywall wraps the content in a small context object and
 * runs that object's window method synchronously on the WPF application's dispatcher, or does
 * nothing when no application is running.
 */
namespace ColorLibrary
{
    public class PaywallSettings : PaywallConfigBase
    {
        private static PaywallSettings instance;

        private readonly string apiEndpoint;

        private PaywallSettings()
        {
            apiEndpoint = "https://api.vendor.example/live/app-manager/v3/fc2/win/paywalls";
        }

        /// <summary>
        /// Built on the first read and then reused; the check and the assignment are not under a
        /// lock.
        /// </summary>
        public static PaywallSettings Instance
        {
            get
            {
                PaywallSettings b;

                b = instance;

                if (b == null)
                {
                    b = new PaywallSettings();

                    instance = b;
                }

                return b;
            }
        }

        protected override string ApiEndpoint
        {
            get { return apiEndpoint; }
        }

        protected override void ShowPaywall(PaywallContent paywallInfo)
        {
            var context = new PaywallDialogContext();

            context.PaywallInfo = paywallInfo;

            var application = System.Windows.Application.Current;

            // Without a current WPF Application there is no dispatcher to marshal onto, so the
            // paywall is silently skipped.
            if (application == null)
            {
                return;
            }

            // Invoke blocks the caller until the delegate finishes, and ShowDialog is modal, so
            // this returns only after the window closes.
            var s = application.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(context.ShowPaywallWindow));
        }

        private sealed class PaywallDialogContext
        {
            public PaywallContent PaywallInfo;

            public PaywallDialogContext()
            {
            }

            internal void ShowPaywallWindow()
            {
                // Turns the raw image bytes into a bitmap and passes it to the window together
                // with the button link and label.
                var by = new Common.Windows.PaywallWindow(Common.Images.ImageHelper.GetBitmapSourceFromBytes(PaywallInfo.ImageInfo.Bytes),
                    PaywallInfo.ButtonUrl, PaywallInfo.ButtonText).ShowDialog();
            }
        }
    }
}
