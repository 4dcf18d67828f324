/// <summary>
/// Server error codes, request signs and names shared by the SDK's requests. Const, because
/// ServiceHelper switches on the error codes.
/// </summary>
internal static class Constants
{
    #region Error codes

    internal const string ERROR_Code_100 = "100";
    internal const string ERROR_Code_101 = "101";
    internal const string ERROR_Code_102 = "102";
    internal const string ERROR_Code_103 = "103";
    internal const string ERROR_Code_104 = "104";
    internal const string ERROR_Code_105 = "105";
    internal const string ERROR_Code_106 = "106";
    internal const string ERROR_Code_107 = "107";
    internal const string ERROR_Code_108 = "108";
    internal const string ERROR_Code_109 = "109";
    internal const string ERROR_Code_110 = "110";
    internal const string ERROR_Code_111 = "111";
    internal const string ERROR_Code_112 = "112";
    internal const string ERROR_Code_113 = "113";
    internal const string ERROR_Code_114 = "114";
    internal const string ERROR_Code_115 = "115";
    internal const string ERROR_Code_116 = "116";
    internal const string ERROR_Code_117 = "117";
    internal const string ERROR_Code_150 = "150";
    internal const string ERROR_Code_200 = "200";
    internal const string ERROR_Code_201 = "201";
    internal const string ERROR_Code_202 = "202";
    internal const string ERROR_Code_203 = "203";
    internal const string ERROR_Code_204 = "204";
    internal const string ERROR_Code_205 = "205";
    internal const string ERROR_Code_206 = "206";
    internal const string ERROR_Code_209 = "209";
    internal const string ERROR_Code_300 = "300";
    internal const string ERROR_Code_301 = "301";
    internal const string ERROR_Code_302 = "302";
    internal const string ERROR_Code_303 = "303";
    internal const string ERROR_Code_304 = "304";
    internal const string ERROR_Code_500 = "500";
    internal const string ERROR_Code_600 = "600";
    internal const string ERROR_Code_700 = "700";
    internal const string ERROR_Code_800 = "800";
    internal const string ERROR_Code_801 = "801";
    internal const string ERROR_Code_GOOGLE_LOGIN_FAILED = "GOOGLE_LOGIN_FAILED";

    internal const string PC_ERROR_PCE001 = "PCE001";
    internal const string PC_ERROR_PCE002 = "PCE002";
    internal const string PC_ERROR_PCE003 = "PCE003";
    internal const string PC_ERROR_PCE004 = "PCE004";
    internal const string PC_ERROR_PCE005 = "PCE005";
    internal const string PC_ERROR_PCE006 = "PCE006";
    internal const string PC_ERROR_PCE007 = "PCE007";
    internal const string PC_ERROR_PCE008 = "PCE008";

    #endregion Error codes

    #region Request

    internal const string SIGN_EQUAL = "=";
    internal const string SIGN_ADD = "&";
    internal const string SIGN_MINUS = "-";
    internal const string SIGN_EMAILPATTERN = @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}$";
    internal const string DEVICE_UNIQUEID = "DeviceUniqueId";
    internal const string HEADER_Params_DeviceId = "X-MV-DeviceId";

    #endregion Request

    #region Pages

    /// <summary>
    /// The terms page the TOS screen shows, and the headers its browser sends with it.
    /// </summary>
    internal static readonly string TermsUrl = SecureConfig.ApiEndpoint19;
    internal static readonly string AdditionalHeaders = HEADER_Params_DeviceId + ": " + ServiceHelper.GetDeviceId() + "\r\n";

    /// <summary>
    /// Marks in the address a web payment lands on: paid through the operator (also into debt),
    /// failed on the client, cancelled on PayPal; and the parameter that passes a value through
    /// PayPal back to the app.
    /// </summary>
    internal const string OperatorPayRedirect = "operatorpay/success";
    internal const string OperatorInDebtPayRedirect = "operatorpay/indebt";
    internal const string ClientErrorPath = "clienterror";
    internal const string PayPalCancelRedirect = "paypal/cancel";
    internal const string PassthroughParameter = "passthrough";

    #endregion Pages
}
