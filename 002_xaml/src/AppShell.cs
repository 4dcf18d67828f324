using System;
using System.Windows;
using System.Windows.Navigation;
using BRIRETO.platform1.xaml;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

/// <summary>
/// The app's Application. It makes the phone frame the pages are shown in and follows the app's
/// lifetime; the phone then navigates the frame to the start page that WMAppManifest.xml names.
/// </summary>
public sealed class AppShell : Application
{
    private bool m_isApplicationExiting = false;
    private bool m_clearBackStack = false;

    public AppShell()
    {
        PhoneApplicationService phoneService = new PhoneApplicationService();
        phoneService.Launching += new EventHandler<LaunchingEventArgs>(Application_Launching);
        phoneService.Activated += new EventHandler<ActivatedEventArgs>(Application_Activated);
        phoneService.Closing += new EventHandler<ClosingEventArgs>(Application_Closing);
        ApplicationLifetimeObjects.Add(phoneService);

        RootFrame = new PhoneApplicationFrame();
        RootFrame.Navigated += new NavigatedEventHandler(RootFrame_Navigated);
    }

    public PhoneApplicationFrame RootFrame { get; private set; }

    public static AppShell GetInstance()
    {
        return (AppShell)Application.Current;
    }

    /// <summary>
    /// A purchase is in progress while the stored record is PurchaseInProcess: from the SDK's
    /// payment until the backend's answer or the portal's confirmation ends it.
    /// </summary>
    public static bool IsPurchaseInProgress()
    {
        return ActivationStore.GetInstance().GetActivationMode() == ActivationMode.PurchaseInProcess;
    }

    /// <summary>
    /// PurchaseManager's call, from any thread, when a purchase ends. A success reloads the live
    /// page on the UI thread, so the portal shows what was bought; data is not shown.
    /// </summary>
    internal static void OnPurchaseFinished(bool success, string data)
    {
        if (success)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => BrowserPage.OnPaymentSuccessful());
        }
    }

    public bool IsApplicationExiting()
    {
        return m_isApplicationExiting;
    }

    /// <summary>
    /// Shows another page of the app; with clearBackStack, Back will not return to the pages
    /// before it.
    /// </summary>
    public void NavigateTo(Uri page, bool clearBackStack)
    {
        m_clearBackStack = clearBackStack;
        RootFrame.Navigate(page);
    }

    private void RootFrame_Navigated(object sender, NavigationEventArgs e)
    {
        // The frame is shown once it has its first page.
        if (RootVisual != RootFrame)
        {
            RootVisual = RootFrame;
        }

        if (m_clearBackStack)
        {
            m_clearBackStack = false;
            while (RootFrame.RemoveBackEntry() != null)
            {
            }
        }
    }

    /// <summary>
    /// The device id that the tracking requests send is set once, when the app starts.
    /// </summary>
    private void Application_Launching(object sender, LaunchingEventArgs e)
    {
        DeviceInfo.SetDeviceId(DeviceInfo.GetHexDeviceId());
    }

    private void Application_Activated(object sender, ActivatedEventArgs e)
    {
        BrowserPage.OnAppReactivation();
    }

    private void Application_Closing(object sender, ClosingEventArgs e)
    {
        m_isApplicationExiting = true;
    }
}
