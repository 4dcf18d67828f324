/*
 * Declares the public contract a host application implements to learn how a purchase ended. It
 * also declares the enums shared across the library: payment channels, a purchase state, and the
 * result category attached to every reported outcome.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Windows.Navigation;
using FensaTec.Resources;
using FensaTec.Utilities;
using Microsoft.Phone.Controls;
using FensaTec.UI;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Info;
using System.Windows.Resources;
using System.Security.Cryptography;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using VallaVex.WindowsPhone7Unleashed;
using FensaTec.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace FensaTec
{
    /// <summary>
    /// Definition of in developer application to recieve failures/success of purchases using FensaTec API
    /// </summary>
    public interface IFensaTec
    { 
        void PurchaseSuccessCallback(NavigationService source, String productId, String transactionId);
        void PurchaseFailureCallback(NavigationService source, ResultType resultType, String errorMessage, String productId);
    }

    public enum PaymentModes
    {
        PAYPAL,
        ZONG,
        CHERRY_CREDITS,
        ALIPAY,
        MK,
        VC,
        MOL
          
    }

    public enum PurchaseStatus
    {
        PURCHASED,
        NON_PURCHASED,
        PENDING
    }

    /// <summary>
    /// WebViewWindow reports connection failures as INFO or GENERAL_ERROR, cancellations and failed
    /// purchases as CLIENT_ERROR, and success as OK.
    /// </summary>
    public enum ResultType
    {
        CLIENT_ERROR,
        SERVER_ERROR,
        OK,
        INFO,
        GENERAL_ERROR
    }
}
