namespace FensaTec.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class GeneralResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo culture;
        
        internal GeneralResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FensaTec.Resources.GeneralResources", typeof(GeneralResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return culture;
            }
            set {
                culture = value;
            }
        }
        
        public static string LISTPICKER_CHERRY_CREDITS_TEXT {
            get {
                return ResourceManager.GetString("LISTPICKER_CHERRY_CREDITS_TEXT", culture);
            }
        }
        
        public static string LISTPICKER_MOL_TEXT {
            get {
                return ResourceManager.GetString("LISTPICKER_MOL_TEXT", culture);
            }
        }
        
        public static string LISTPICKER_PAYPAL_TEXT {
            get {
                return ResourceManager.GetString("LISTPICKER_PAYPAL_TEXT", culture);
            }
        }
        
        public static string LISTPICKER_VC_TEXT {
            get {
                return ResourceManager.GetString("LISTPICKER_VC_TEXT", culture);
            }
        }
        
        public static string FensaTec_AmountPaid_Text {
            get {
                return ResourceManager.GetString("FensaTec_AmountPaid_Text", culture);
            }
        }
        
        public static string FensaTec_Application_Title {
            get {
                return ResourceManager.GetString("FensaTec_Application_Title", culture);
            }
        }
        
        public static string FensaTec_ApplicationDeactivated {
            get {
                return ResourceManager.GetString("FensaTec_ApplicationDeactivated", culture);
            }
        }
        
        public static string Fensatec_Button_Back {
            get {
                return ResourceManager.GetString("Fensatec_Button_Back", culture);
            }
        }
        
        public static string FensaTec_Button_Cancel {
            get {
                return ResourceManager.GetString("FensaTec_Button_Cancel", culture);
            }
        }
        
        public static string Fensatec_Button_ChangePin {
            get {
                return ResourceManager.GetString("Fensatec_Button_ChangePin", culture);
            }
        }
        
        public static string Fensatec_Button_Confirm {
            get {
                return ResourceManager.GetString("Fensatec_Button_Confirm", culture);
            }
        }
        
        public static string Fensatec_Button_Email {
            get {
                return ResourceManager.GetString("Fensatec_Button_Email", culture);
            }
        }
        
        public static string Fensatec_Button_Exit {
            get {
                return ResourceManager.GetString("Fensatec_Button_Exit", culture);
            }
        }
        
        public static string FensaTec_Button_ForgotPin {
            get {
                return ResourceManager.GetString("FensaTec_Button_ForgotPin", culture);
            }
        }
        
        public static string Fensatec_Button_LINK {
            get {
                return ResourceManager.GetString("Fensatec_Button_LINK", culture);
            }
        }
        
        public static string FensaTec_Button_Login {
            get {
                return ResourceManager.GetString("FensaTec_Button_Login", culture);
            }
        }
        
        public static string Fensatec_Button_Next {
            get {
                return ResourceManager.GetString("Fensatec_Button_Next", culture);
            }
        }
        
        public static string Fensatec_Button_OK {
            get {
                return ResourceManager.GetString("Fensatec_Button_OK", culture);
            }
        }
        
        public static string FensaTec_Button_PC_Final_Text {
            get {
                return ResourceManager.GetString("FensaTec_Button_PC_Final_Text", culture);
            }
        }
        
        public static string FensaTec_Button_PC_Step1_Text {
            get {
                return ResourceManager.GetString("FensaTec_Button_PC_Step1_Text", culture);
            }
        }
        
        public static string FensaTec_Button_PC_Step2_Text {
            get {
                return ResourceManager.GetString("FensaTec_Button_PC_Step2_Text", culture);
            }
        }
        
        public static string FensaTec_Button_PC_Step3_Text {
            get {
                return ResourceManager.GetString("FensaTec_Button_PC_Step3_Text", culture);
            }
        }
        
        public static string Fensatec_Button_PROCEED {
            get {
                return ResourceManager.GetString("Fensatec_Button_PROCEED", culture);
            }
        }
        
        public static string FensaTec_Button_Purchase {
            get {
                return ResourceManager.GetString("FensaTec_Button_Purchase", culture);
            }
        }
        
        public static string Fensatec_Button_SetPin {
            get {
                return ResourceManager.GetString("Fensatec_Button_SetPin", culture);
            }
        }
        
        public static string Fensatec_Button_SETTINGS {
            get {
                return ResourceManager.GetString("Fensatec_Button_SETTINGS", culture);
            }
        }
        
        public static string Fensatec_Button_TransactionLimit {
            get {
                return ResourceManager.GetString("Fensatec_Button_TransactionLimit", culture);
            }
        }
        
        public static string FensaTec_Change_Pin_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Change_Pin_Heading", culture);
            }
        }
        
        public static string FensaTec_Change_Pin_Text {
            get {
                return ResourceManager.GetString("FensaTec_Change_Pin_Text", culture);
            }
        }
        
        public static string FensaTec_Change_Pin1_Text {
            get {
                return ResourceManager.GetString("FensaTec_Change_Pin1_Text", culture);
            }
        }
        
        public static string FensaTec_Change_Pin2_Text {
            get {
                return ResourceManager.GetString("FensaTec_Change_Pin2_Text", culture);
            }
        }
        
        public static string FensaTec_Change_Recovery_Pin_Email_Text {
            get {
                return ResourceManager.GetString("FensaTec_Change_Recovery_Pin_Email_Text", culture);
            }
        }
        
        public static string FensaTec_Change_Recovery_Pin_Email_Text1 {
            get {
                return ResourceManager.GetString("FensaTec_Change_Recovery_Pin_Email_Text1", culture);
            }
        }
        
        public static string FensaTec_Change_Recovery_Pin_EnterPin_Text {
            get {
                return ResourceManager.GetString("FensaTec_Change_Recovery_Pin_EnterPin_Text", culture);
            }
        }
        
        public static string FensaTec_Change_Recovery_Pin_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Change_Recovery_Pin_Heading", culture);
            }
        }
        
        public static string FensaTec_Change_Recovery_Pin_Heading1 {
            get {
                return ResourceManager.GetString("FensaTec_Change_Recovery_Pin_Heading1", culture);
            }
        }
        
        public static string FensaTec_Change_Transaction_Limit_EnterPin_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Change_Transaction_Limit_EnterPin_Heading", culture);
            }
        }
        
        public static string FensaTec_Change_Transaction_Limit_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Change_Transaction_Limit_Heading", culture);
            }
        }
        
        public static string FensaTec_Change_Transaction_Limit_Heading1 {
            get {
                return ResourceManager.GetString("FensaTec_Change_Transaction_Limit_Heading1", culture);
            }
        }
        
        public static string FensaTec_Change_Transaction_Limit_TxLimit_Text {
            get {
                return ResourceManager.GetString("FensaTec_Change_Transaction_Limit_TxLimit_Text", culture);
            }
        }
        
        public static string FensaTec_Consumable_Warning_Text {
            get {
                return ResourceManager.GetString("FensaTec_Consumable_Warning_Text", culture);
            }
        }
        
        public static string FensaTec_DateOfPurchase_Text {
            get {
                return ResourceManager.GetString("FensaTec_DateOfPurchase_Text", culture);
            }
        }
        
        public static string FensaTec_Email_Check_Error {
            get {
                return ResourceManager.GetString("FensaTec_Email_Check_Error", culture);
            }
        }
        
        public static string FensaTec_ERROR_100 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_100", culture);
            }
        }
        
        public static string FensaTec_ERROR_101 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_101", culture);
            }
        }
        
        public static string FensaTec_ERROR_102 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_102", culture);
            }
        }
        
        public static string FensaTec_ERROR_103 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_103", culture);
            }
        }
        
        public static string FensaTec_ERROR_104 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_104", culture);
            }
        }
        
        public static string FensaTec_ERROR_105 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_105", culture);
            }
        }
        
        public static string FensaTec_ERROR_106 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_106", culture);
            }
        }
        
        public static string FensaTec_ERROR_107 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_107", culture);
            }
        }
        
        public static string FensaTec_ERROR_108 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_108", culture);
            }
        }
        
        public static string FensaTec_ERROR_109 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_109", culture);
            }
        }
        
        public static string FensaTec_ERROR_110 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_110", culture);
            }
        }
        
        public static string FensaTec_ERROR_111 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_111", culture);
            }
        }
        
        public static string FensaTec_ERROR_112 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_112", culture);
            }
        }
        
        public static string FensaTec_ERROR_113 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_113", culture);
            }
        }
        
        public static string FensaTec_ERROR_114 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_114", culture);
            }
        }
        
        public static string FensaTec_ERROR_115 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_115", culture);
            }
        }
        
        public static string FensaTec_ERROR_116 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_116", culture);
            }
        }
        
        public static string FensaTec_ERROR_117 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_117", culture);
            }
        }
        
        public static string FensaTec_ERROR_150 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_150", culture);
            }
        }
        
        public static string FensaTec_ERROR_200 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_200", culture);
            }
        }
        
        public static string FensaTec_ERROR_201 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_201", culture);
            }
        }
        
        public static string FensaTec_ERROR_202 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_202", culture);
            }
        }
        
        public static string FensaTec_ERROR_203 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_203", culture);
            }
        }
        
        public static string FensaTec_ERROR_204 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_204", culture);
            }
        }
        
        public static string FensaTec_ERROR_205 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_205", culture);
            }
        }
        
        public static string FensaTec_ERROR_206 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_206", culture);
            }
        }
        
        public static string FensaTec_ERROR_209 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_209", culture);
            }
        }
        
        public static string FensaTec_ERROR_300 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_300", culture);
            }
        }
        
        public static string FensaTec_ERROR_301 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_301", culture);
            }
        }
        
        public static string FensaTec_ERROR_302 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_302", culture);
            }
        }
        
        public static string FensaTec_ERROR_303 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_303", culture);
            }
        }
        
        public static string FensaTec_ERROR_500 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_500", culture);
            }
        }
        
        public static string FensaTec_ERROR_600 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_600", culture);
            }
        }
        
        public static string FensaTec_ERROR_700 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_700", culture);
            }
        }
        
        public static string FensaTec_ERROR_800 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_800", culture);
            }
        }
        
        public static string FensaTec_ERROR_801 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_801", culture);
            }
        }
        
        public static string FensaTec_ERROR_CANCELED {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_CANCELED", culture);
            }
        }
        
        public static string FensaTec_ERROR_Connection {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Connection", culture);
            }
        }
        
        public static string FensaTec_ERROR_Developer_AID {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Developer_AID", culture);
            }
        }
        
        public static string FensaTec_ERROR_Developer_APIKey {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Developer_APIKey", culture);
            }
        }
        
        public static string FensaTec_ERROR_Developer_IFensaTec_Null {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Developer_IFensaTec_Null", culture);
            }
        }
        
        public static string FensaTec_ERROR_Developer_PID {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Developer_PID", culture);
            }
        }
        
        public static string FensaTec_ERROR_Device_Limit {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Device_Limit", culture);
            }
        }
        
        public static string FensaTec_ERROR_EMAIL_MISMATCH {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_EMAIL_MISMATCH", culture);
            }
        }
        
        public static string FensaTec_ERROR_GOOGLE_LOGIN_FAILED {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_GOOGLE_LOGIN_FAILED", culture);
            }
        }
        
        public static string FensaTec_ERROR_InvalidPin_Text {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_InvalidPin_Text", culture);
            }
        }
        
        public static string FensaTec_ERROR_Not_AlreadyPurchased {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Not_AlreadyPurchased", culture);
            }
        }
        
        public static string FensaTec_ERROR_NoTransaction {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_NoTransaction", culture);
            }
        }
        
        public static string FensaTec_ERROR_PayPal_Cancelled {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PayPal_Cancelled", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE001 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE001", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE002 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE002", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE003 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE003", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE004 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE004", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE005 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE005", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE006 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE006", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE007 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE007", culture);
            }
        }
        
        public static string FensaTec_ERROR_PCE008 {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_PCE008", culture);
            }
        }
        
        public static string FensaTec_ERROR_Purchase_Failed {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Purchase_Failed", culture);
            }
        }
        
        public static string FensaTec_ERROR_Transcation_Limit_Exceeded {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Transcation_Limit_Exceeded", culture);
            }
        }
        
        public static string FensaTec_ERROR_Wrong_Developer_APIKey {
            get {
                return ResourceManager.GetString("FensaTec_ERROR_Wrong_Developer_APIKey", culture);
            }
        }
        
        public static string FensaTec_Forgot_Pin_Text {
            get {
                return ResourceManager.GetString("FensaTec_Forgot_Pin_Text", culture);
            }
        }
        
        public static string FensaTec_ForgotPCPin_Heading {
            get {
                return ResourceManager.GetString("FensaTec_ForgotPCPin_Heading", culture);
            }
        }
        
        public static string FensaTec_ForgotPCPin_Text {
            get {
                return ResourceManager.GetString("FensaTec_ForgotPCPin_Text", culture);
            }
        }
        
        public static string FensaTec_ForgotPCPin_Text1 {
            get {
                return ResourceManager.GetString("FensaTec_ForgotPCPin_Text1", culture);
            }
        }
        
        public static string FensaTec_Google_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Google_Heading", culture);
            }
        }
        
        public static string FensaTec_Google_Password_Text {
            get {
                return ResourceManager.GetString("FensaTec_Google_Password_Text", culture);
            }
        }
        
        public static string FensaTec_Google_Username_Text {
            get {
                return ResourceManager.GetString("FensaTec_Google_Username_Text", culture);
            }
        }
        
        public static string FensaTec_Link_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Link_Heading", culture);
            }
        }
        
        public static string FensaTec_Link_Line1_Text {
            get {
                return ResourceManager.GetString("FensaTec_Link_Line1_Text", culture);
            }
        }
        
        public static string FensaTec_Link_Line2_Text {
            get {
                return ResourceManager.GetString("FensaTec_Link_Line2_Text", culture);
            }
        }
        
        public static string FensaTec_Link_Line3_Text {
            get {
                return ResourceManager.GetString("FensaTec_Link_Line3_Text", culture);
            }
        }
        
        public static string FensaTec_Link_Line4_Text {
            get {
                return ResourceManager.GetString("FensaTec_Link_Line4_Text", culture);
            }
        }
        
        public static string FensaTec_Link_Line5_Text {
            get {
                return ResourceManager.GetString("FensaTec_Link_Line5_Text", culture);
            }
        }
        
        public static string FensaTec_Link_Line6_Text {
            get {
                return ResourceManager.GetString("FensaTec_Link_Line6_Text", culture);
            }
        }
        
        public static string FensaTec_Link_Purchase_Result_Text {
            get {
                return ResourceManager.GetString("FensaTec_Link_Purchase_Result_Text", culture);
            }
        }
        
        public static string FensaTec_Msg_Email_Validation {
            get {
                return ResourceManager.GetString("FensaTec_Msg_Email_Validation", culture);
            }
        }
        
        public static string FensaTec_Msg_Gmail_Login_Failed {
            get {
                return ResourceManager.GetString("FensaTec_Msg_Gmail_Login_Failed", culture);
            }
        }
        
        public static string FensaTec_Msg_InvalidEmailFormat {
            get {
                return ResourceManager.GetString("FensaTec_Msg_InvalidEmailFormat", culture);
            }
        }
        
        public static string FensaTec_Msg_InvalidPin {
            get {
                return ResourceManager.GetString("FensaTec_Msg_InvalidPin", culture);
            }
        }
        
        public static string FensaTec_Msg_PasswdMismatch {
            get {
                return ResourceManager.GetString("FensaTec_Msg_PasswdMismatch", culture);
            }
        }
        
        public static string FensaTec_Notice_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Notice_Heading", culture);
            }
        }
        
        public static string FensaTec_Payment_AlreadyPurchased_Hyperlink_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_AlreadyPurchased_Hyperlink_Text", culture);
            }
        }
        
        public static string FensaTec_Payment_Consumable_Warning {
            get {
                return ResourceManager.GetString("FensaTec_Payment_Consumable_Warning", culture);
            }
        }
        
        public static string FensaTec_Payment_Description_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_Description_Text", culture);
            }
        }
        
        public static string FensaTec_Payment_Duration_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_Duration_Text", culture);
            }
        }
        
        public static string FensaTec_Payment_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Payment_Heading", culture);
            }
        }
        
        public static string FensaTec_Payment_Name_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_Name_Text", culture);
            }
        }
        
        public static string FensaTec_Payment_Payment_Mode_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_Payment_Mode_Text", culture);
            }
        }
        
        public static string FensaTec_Payment_Price_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_Price_Text", culture);
            }
        }
        
        public static string FensaTec_Payment_TOS_Link_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_TOS_Link_Text", culture);
            }
        }
        
        public static string FensaTec_Payment_TOS_Text1 {
            get {
                return ResourceManager.GetString("FensaTec_Payment_TOS_Text1", culture);
            }
        }
        
        public static string FensaTec_Payment_TOS_Text2 {
            get {
                return ResourceManager.GetString("FensaTec_Payment_TOS_Text2", culture);
            }
        }
        
        public static string FensaTec_Payment_TOS_Warning_Text {
            get {
                return ResourceManager.GetString("FensaTec_Payment_TOS_Warning_Text", culture);
            }
        }
        
        public static string FensaTec_PaymentMethod_Text {
            get {
                return ResourceManager.GetString("FensaTec_PaymentMethod_Text", culture);
            }
        }
        
        public static string FensaTec_PC_ChangePin_Heading {
            get {
                return ResourceManager.GetString("FensaTec_PC_ChangePin_Heading", culture);
            }
        }
        
        public static string FensaTec_PC_ChangePin_newPin1_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_ChangePin_newPin1_Text", culture);
            }
        }
        
        public static string FensaTec_PC_ChangePin_newPin2_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_ChangePin_newPin2_Text", culture);
            }
        }
        
        public static string FensaTec_PC_ChangePin_OldPin_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_ChangePin_OldPin_Text", culture);
            }
        }
        
        public static string FensaTec_PC_ChangePin_SetPin_Heading {
            get {
                return ResourceManager.GetString("FensaTec_PC_ChangePin_SetPin_Heading", culture);
            }
        }
        
        public static string FensaTec_PC_MoreApps_Title {
            get {
                return ResourceManager.GetString("FensaTec_PC_MoreApps_Title", culture);
            }
        }
        
        public static string FensaTec_PC_PC_LinkPurchase_Button_Heading {
            get {
                return ResourceManager.GetString("FensaTec_PC_PC_LinkPurchase_Button_Heading", culture);
            }
        }
        
        public static string FensaTec_PC_PC_PurchaseHistory_Button_Heading {
            get {
                return ResourceManager.GetString("FensaTec_PC_PC_PurchaseHistory_Button_Heading", culture);
            }
        }
        
        public static string FensaTec_PC_PC_Title {
            get {
                return ResourceManager.GetString("FensaTec_PC_PC_Title", culture);
            }
        }
        
        public static string FensaTec_PC_PC_Welcome_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_PC_Welcome_Text", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ChangeLimit_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ChangeLimit_Text", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ChangeLimit_Text1 {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ChangeLimit_Text1", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ChangePin_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ChangePin_Text", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ChangePin_Text1 {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ChangePin_Text1", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ChangeRecoveryEmail_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ChangeRecoveryEmail_Text", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ChangeRecoveryEmail_Text1 {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ChangeRecoveryEmail_Text1", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ForgotPin_Text {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ForgotPin_Text", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ForgotPin_Text1 {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ForgotPin_Text1", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ParentalControl_Description {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ParentalControl_Description", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ParentalControl_Heading {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ParentalControl_Heading", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ParentalControl_Off {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ParentalControl_Off", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_ParentalControl_On {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_ParentalControl_On", culture);
            }
        }
        
        public static string FensaTec_PC_Settings_Title {
            get {
                return ResourceManager.GetString("FensaTec_PC_Settings_Title", culture);
            }
        }
        
        public static string FensaTec_PCIntroduction_Heading {
            get {
                return ResourceManager.GetString("FensaTec_PCIntroduction_Heading", culture);
            }
        }
        
        public static string FensaTec_PCIntroduction_Textblock1_Text {
            get {
                return ResourceManager.GetString("FensaTec_PCIntroduction_Textblock1_Text", culture);
            }
        }
        
        public static string FensaTec_PCIntroduction_Textblock2_Text {
            get {
                return ResourceManager.GetString("FensaTec_PCIntroduction_Textblock2_Text", culture);
            }
        }
        
        public static string FensaTec_progress_Text {
            get {
                return ResourceManager.GetString("FensaTec_progress_Text", culture);
            }
        }
        
        public static string Fensatec_Purchase_Button_Text {
            get {
                return ResourceManager.GetString("Fensatec_Purchase_Button_Text", culture);
            }
        }
        
        public static string FensaTec_Purchase_History_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Purchase_History_Heading", culture);
            }
        }
        
        public static string FensaTec_Purchase_Success_Text {
            get {
                return ResourceManager.GetString("FensaTec_Purchase_Success_Text", culture);
            }
        }
        
        public static string FensaTec_PurchasedOn_Text {
            get {
                return ResourceManager.GetString("FensaTec_PurchasedOn_Text", culture);
            }
        }
        
        public static string FensaTec_Reset_Pin_Text {
            get {
                return ResourceManager.GetString("FensaTec_Reset_Pin_Text", culture);
            }
        }
        
        public static string FensaTec_Sandbox_Notice_Checkbox_Text {
            get {
                return ResourceManager.GetString("FensaTec_Sandbox_Notice_Checkbox_Text", culture);
            }
        }
        
        public static string FensaTec_Sandbox_Notice_Text {
            get {
                return ResourceManager.GetString("FensaTec_Sandbox_Notice_Text", culture);
            }
        }
        
        public static string FensaTec_Security_Heading {
            get {
                return ResourceManager.GetString("FensaTec_Security_Heading", culture);
            }
        }
        
        public static string FensaTec_Security_Pin_Text {
            get {
                return ResourceManager.GetString("FensaTec_Security_Pin_Text", culture);
            }
        }
        
        public static string FensaTec_Server_Error {
            get {
                return ResourceManager.GetString("FensaTec_Server_Error", culture);
            }
        }
        
        public static string FensaTec_Server_Invalid_JSON_ERROR {
            get {
                return ResourceManager.GetString("FensaTec_Server_Invalid_JSON_ERROR", culture);
            }
        }
        
        public static string FensaTec_TOS_Heading {
            get {
                return ResourceManager.GetString("FensaTec_TOS_Heading", culture);
            }
        }
        
        public static string FensaTec_TransactionID_Text {
            get {
                return ResourceManager.GetString("FensaTec_TransactionID_Text", culture);
            }
        }
        
        public static string FensaTec_TurnOff_Heading {
            get {
                return ResourceManager.GetString("FensaTec_TurnOff_Heading", culture);
            }
        }
        
        public static string FensaTec_TurnOff_Textblock_Text {
            get {
                return ResourceManager.GetString("FensaTec_TurnOff_Textblock_Text", culture);
            }
        }
        
        public static string FensaTec_TurnOff_Warning_Text {
            get {
                return ResourceManager.GetString("FensaTec_TurnOff_Warning_Text", culture);
            }
        }
        
        public static string FensaTec_WebPay_Cherry_Credits_Heading {
            get {
                return ResourceManager.GetString("FensaTec_WebPay_Cherry_Credits_Heading", culture);
            }
        }
        
        public static string FensaTec_WebPay_MOL_Heading {
            get {
                return ResourceManager.GetString("FensaTec_WebPay_MOL_Heading", culture);
            }
        }
        
        public static string FensaTec_WebPay_PayPal_Heading {
            get {
                return ResourceManager.GetString("FensaTec_WebPay_PayPal_Heading", culture);
            }
        }
        
        public static string FensaTec_Char_Clear {
            get {
                return ResourceManager.GetString("FensaTec_Char_Clear", culture);
            }
        }
        
        public static string FensaTec_Char_Remove {
            get {
                return ResourceManager.GetString("FensaTec_Char_Remove", culture);
            }
        }
        
        public static string FensaTec_Notice_OK_ButtonText {
            get {
                return ResourceManager.GetString("FensaTec_Notice_OK_ButtonText", culture);
            }
        }
        
        public static string FensaTec_Notice_Text {
            get {
                return ResourceManager.GetString("FensaTec_Notice_Text", culture);
            }
        }
        
        public static string FensaTec_Text_Protocol_Close {
            get {
                return ResourceManager.GetString("FensaTec_Text_Protocol_Close", culture);
            }
        }
        
        public static string FensaTec_Text_Protocol_ConfirmChirpPaypal {
            get {
                return ResourceManager.GetString("FensaTec_Text_Protocol_ConfirmChirpPaypal", culture);
            }
        }
        
        public static string FensaTec_Text_Protocol_ConfirmPaypal {
            get {
                return ResourceManager.GetString("FensaTec_Text_Protocol_ConfirmPaypal", culture);
            }
        }
        
        public static string FensaTec_Text_Protocol_Exception {
            get {
                return ResourceManager.GetString("FensaTec_Text_Protocol_Exception", culture);
            }
        }
        
        public static string FensaTec_Text_Protocol_Purchase_Not_Completed {
            get {
                return ResourceManager.GetString("FensaTec_Text_Protocol_Purchase_Not_Completed", culture);
            }
        }
        
        public static string FensaTec_Text_URL_Complete_Purchase {
            get {
                return ResourceManager.GetString("FensaTec_Text_URL_Complete_Purchase", culture);
            }
        }
        
        public static string FensaTec_Text_URL_Confirm_Purchase {
            get {
                return ResourceManager.GetString("FensaTec_Text_URL_Confirm_Purchase", culture);
            }
        }
        
        public static string FensaTec_Text_URL_Upgrade_Purchase {
            get {
                return ResourceManager.GetString("FensaTec_Text_URL_Upgrade_Purchase", culture);
            }
        }
    }
}
