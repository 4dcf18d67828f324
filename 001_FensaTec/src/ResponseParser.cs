/// <summary>
/// Turns JSON reply text from the server into model objects using Json.NET. A reply carries its
/// payload under a data key or its failure under an error key; both key names are read from
/// StringLookup once, when the class loads. Every method catches all exceptions and returns an
/// empty string or null. A field of the wrong shape, a bad number or malformed JSON therefore
/// empties the whole result rather than leaving it partly filled. Several methods first check that
/// the raw text contains a marker string and skip parsing when it does not.
/// </summary>
internal sealed class ResponseParser
{
    /// <summary>
    /// Static initializers run once, before the class is first used; both names are reused by
    /// several methods.
    /// </summary>
    private static string dataKey = StringLookup.Lookup(1289528434);
    private static string errorKey = StringLookup.Lookup(1289528422);

    internal static string GetField(string response, string field)
    {
        try
        {
            // Cheap text check before parsing; a reply without the marker returns an empty string.
            if (response.Contains(StringLookup.Lookup(1289522138)))
            {
                Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
                Newtonsoft.Json.Linq.JToken data = json[dataKey];

                // A null or empty field name, a missing data object and a missing field all give
                // an empty string, so callers cannot tell an absent field from an empty one.
                if (data != null && field != string.Empty && field != null && data[field] != null)
                {
                    // The string cast returns the text of a value token; an object or array here
                    // throws, which ends as an empty string.
                    return (string)data[field];
                }
            }
        }
        catch(System.Exception)
        {
        }
    
        return string.Empty;
    }
    
    internal static string GetResponseKey(string response)
    {
        try
        {
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
            Newtonsoft.Json.Linq.JToken data = json[dataKey];
            // Reports which branch the reply uses: errorKey when there is no data entry, dataKey
            // otherwise, and an empty string when the text is not a JSON object.
            return (data == null) ? errorKey : dataKey;
        }
        catch(System.Exception)
        {
        }

        return string.Empty;
    }

    internal static PaymentSession ParseSession(string response)
    {
        try
        {
            if (response.Contains(StringLookup.Lookup(1289522138)))
            {
                Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
                Newtonsoft.Json.Linq.JToken data = json[dataKey];
                // Fields are filled in order. If a later step throws, the partly filled session is
                // dropped and null is returned, though successData may already have been replaced.
                PaymentSession session = new PaymentSession();

                session.Code = (string)data[StringLookup.Lookup(1289531180)];
                session.SetReference((string)data[StringLookup.Lookup(1289522130)]);
                session.SetStatus((string)data[StringLookup.Lookup(1289521967)]);
                session.SetCurrency((string)data[StringLookup.Lookup(1289529278)]);
                session.SetNote((string)data[StringLookup.Lookup(1289521976)]);
                session.SetAccount((string)data[StringLookup.Lookup(1289521973)]);
                session.SetMerchant((string)data[StringLookup.Lookup(1289521922)]);

                string successValue = (string)data[StringLookup.Lookup(1289521940)];
                // Changes shared state: the static successData is replaced on every parse that
                // reaches this line, with an empty string when the field is absent.
                FensaTec.FensaTecAPI.successData = successValue == null ? string.Empty : successValue;

                // The secret is read only when the status equals one specific value; for any other
                // status it stays null.
                if (session.GetStatus() == StringLookup.Lookup(1289527816))
                {
                    session.SetSecret((string)data[StringLookup.Lookup(1289522043)]);
                }

                System.Collections.Generic.List<string> categories = new System.Collections.Generic.List<string>();
                // A missing entry gives null and an empty category list. An entry that exists but
                // is not a JSON object fails the cast, and the whole parse returns null.
                Newtonsoft.Json.Linq.JObject categoryGroups = (Newtonsoft.Json.Linq.JObject)data[StringLookup.Lookup(1289521992)];

                if (categoryGroups != null)
                {
                    // Categories are joined in order, all of the first group and then all of the
                    // second, with duplicates kept: [a,b] and [b,c] give a,b,b,c.
                    Newtonsoft.Json.Linq.JArray firstGroup = (Newtonsoft.Json.Linq.JArray)categoryGroups[StringLookup.Lookup(1289522014)];
                    Newtonsoft.Json.Linq.JArray secondGroup = (Newtonsoft.Json.Linq.JArray)categoryGroups[StringLookup.Lookup(1289521836)];

                    if (firstGroup != null)
                    {
                        foreach (Newtonsoft.Json.Linq.JToken category in firstGroup)
                        {
                            categories.Add((string)category);
                        }
                    }

                    if (secondGroup != null)
                    {
                        foreach (Newtonsoft.Json.Linq.JToken category in secondGroup)
                        {
                            categories.Add((string)category);
                        }
                    }
                }

                session.SetCategories(categories);

                System.Collections.Generic.Dictionary<string, FensaTec.Model.PaymentMode> paymentModes = new System.Collections.Generic.Dictionary<string, FensaTec.Model.PaymentMode>();
                Newtonsoft.Json.Linq.JObject modes = (Newtonsoft.Json.Linq.JObject)data[StringLookup.Lookup(1289521852)];

                if (modes != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, Newtonsoft.Json.Linq.JToken> entry in modes)
                    {
                        FensaTec.Model.PaymentMode mode = new FensaTec.Model.PaymentMode();
                        Newtonsoft.Json.Linq.JToken value = entry.Value;

                        mode.CurrencyPrefix = (string)value[StringLookup.Lookup(1289521805)];
                        mode.CurrencySuffix = (string)value[StringLookup.Lookup(1289521811)];
                        // The price text is parsed with a fixed culture, so the decimal separator
                        // does not depend on the device. A missing or non-numeric price throws,
                        // and the session becomes null.
                        mode.Price = double.Parse((string)value[StringLookup.Lookup(1289521913)], new System.Globalization.CultureInfo(StringLookup.Lookup(1289521909)));

                        // Only the mode whose key matches one specific name sets the session
                        // amount; if no mode matches, the amount stays 0.
                        if (entry.Key == StringLookup.Lookup(1289531380))
                        {
                            session.SetAmount(mode.Price);
                        }

                        paymentModes.Add(entry.Key, mode);
                    }
                }

                session.SetPaymentModes(paymentModes);

                if (session.GetStatus() == StringLookup.Lookup(1289527816))
                {
                    // The expiry arrives as text: "300" gives 300 seconds and a timestamp 300
                    // seconds after now, 3,000,000,000 file-time units later. A missing value
                    // converts to 0, so the timestamp is simply now.
                    session.SetExpirySeconds(System.Convert.ToInt64((string)data[StringLookup.Lookup(1289521857)]));
                    session.SetTimestamp(System.DateTime.Now.AddSeconds(session.GetExpirySeconds()).ToFileTimeUtc());
                }

                return session;
            }
        }
        catch(System.Exception)
        {
        }

        return null;
    }

    /// <summary>
    /// Reads a list reply whose items object is keyed by session code. Unlike ParseSession, this
    /// method makes no marker check, and it leaves categories and payment modes null. The account
    /// is read once from data and copied to every session.
    /// </summary>
    internal static System.Collections.Generic.List<PaymentSession> ParseSessions(string response)
    {
        try
        {
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
            Newtonsoft.Json.Linq.JToken data = json[dataKey];
            System.Collections.Generic.List<PaymentSession> sessions = new System.Collections.Generic.List<PaymentSession>();
            string account = (string)data[StringLookup.Lookup(1289521973)];
            Newtonsoft.Json.Linq.JObject items = (Newtonsoft.Json.Linq.JObject)data[StringLookup.Lookup(1289521874)];
            
            foreach(System.Collections.Generic.KeyValuePair<string, Newtonsoft.Json.Linq.JToken> item in items)
            {
                PaymentSession session = new PaymentSession();
                Newtonsoft.Json.Linq.JToken value = item.Value;

                session.Code = item.Key;
                session.SetReference((string)value[StringLookup.Lookup(1289522130)]);
                session.SetMerchant((string)value[StringLookup.Lookup(1289521922)]);
                session.SetStatus((string)value[StringLookup.Lookup(1289521967)]);
                // The amount comes straight from the item price, with the same fixed culture as in
                // ParseSession; a missing price converts to 0 rather than throwing.
                session.SetAmount(System.Convert.ToDouble((string)value[StringLookup.Lookup(1289521913)], new System.Globalization.CultureInfo(StringLookup.Lookup(1289521909))));
                session.SetNote((string)value[StringLookup.Lookup(1289521976)]);
                session.SetAccount(account);

                if (session.GetStatus() == StringLookup.Lookup(1289527816))
                {
                    session.SetSecret((string)value[StringLookup.Lookup(1289522043)]);
                    // Converted with ToInt32 here, so a value outside the int range throws and the
                    // whole list becomes null.
                    session.SetExpirySeconds(System.Convert.ToInt32((string)value[StringLookup.Lookup(1289521857)]));
                    session.SetTimestamp(System.DateTime.Now.AddSeconds(session.GetExpirySeconds()).ToFileTimeUtc());
                }
                
                sessions.Add(session);
            }
            return sessions;
        }
        catch(System.Exception)
        {
        }
    
        return null;
    }

    /// <summary>
    /// Reads the code and message from the error object; if that object is missing, indexing null
    /// throws and null is returned.
    /// </summary>
    internal static FensaTec.Model.Error ParseError(string response)
    {
        try
        {
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
            Newtonsoft.Json.Linq.JToken error = json[StringLookup.Lookup(1289528422)];
            return new FensaTec.Model.Error()
            { 
                ErrorCode = (string)error[StringLookup.Lookup(1289521699)],
                ErrorMessage = (string)error[StringLookup.Lookup(1289521712)] 
            };
        }
        catch(System.Exception)
        {
        }
    
        return null;
    }

    /// <summary>
    /// Balance uses the same fixed culture as prices; non-numeric text makes the method return
    /// null, while a missing balance converts to 0.
    /// </summary>
    internal static FensaTec.User ParseUser(string response)
    {
        try
        {
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
            Newtonsoft.Json.Linq.JToken data = json[StringLookup.Lookup(1289528434)];
            return new FensaTec.User()
            { 
                UID = (string)data[StringLookup.Lookup(1289529464)],
                Token = (string)data[StringLookup.Lookup(1289531259)],
                Balance = System.Convert.ToDouble((string)data[StringLookup.Lookup(1289521678)], new System.Globalization.CultureInfo(StringLookup.Lookup(1289521909))),
                Status = (string)data[StringLookup.Lookup(1289529278)]
            };
        }
        catch(System.Exception)
        {
        }
    
        return null;
    }
    
    internal static FensaTec.Model.ParentalControl ParseParentalControl(string response)
    {
        try
        {
            if (response.Contains(StringLookup.Lookup(1289522138)))
            {
                Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
                Newtonsoft.Json.Linq.JToken data = json[StringLookup.Lookup(1289528434)];

                if (data != null)
                {
                    // Fills the object returned by ParentalControl.GetInstance rather than a new
                    // one, then returns it.
                    FensaTec.Model.ParentalControl control = FensaTec.Model.ParentalControl.GetInstance();
                    control.ParentEmail = (string)data[StringLookup.Lookup(1289521692)][StringLookup.Lookup(1289520380)];
                    // The status text is trimmed and lower-cased before conversion, so " True "
                    // becomes true; any text other than true or false throws, and the method
                    // returns null.
                    control.Status = System.Convert.ToBoolean(((string)data[StringLookup.Lookup(1289521692)][StringLookup.Lookup(1289529278)]).Trim().ToLower());
                    // Both limits must be whole numbers: decimal text such as "9.99" fails the
                    // conversion, and the method returns null.
                    control.TransactionAmountPerMonth = System.Convert.ToInt32((string)data[StringLookup.Lookup(1289521692)][StringLookup.Lookup(1289520279)]);
                    control.TransactionAmountPerTransaction = System.Convert.ToInt32((string)data[StringLookup.Lookup(1289521692)][StringLookup.Lookup(1289521762)]);
                    return control;
                }

                return null;
            }
        }
        catch(System.Exception)
        {
        }
        
        return null;
    }

    internal static System.Collections.Generic.List<FensaTec.Model.Transaction> ParseTransactions(string response)
    {
        try
        {
            if (response.Contains(StringLookup.Lookup(1289522138)))
            {
                Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(response);
                Newtonsoft.Json.Linq.JObject data = (Newtonsoft.Json.Linq.JObject)json[StringLookup.Lookup(1289528434)];
                // If data is absent or not an object, this line throws, and the method returns
                // null.
                Newtonsoft.Json.Linq.JArray items = (Newtonsoft.Json.Linq.JArray)data[StringLookup.Lookup(1289521729)];

                if (data != null && items != null)
                {
                    System.Collections.Generic.List<FensaTec.Model.Transaction> transactions = new System.Collections.Generic.List<FensaTec.Model.Transaction>();
                    
                    for (int index = 0; index < items.Count; index++)
                    {
                        FensaTec.Model.Transaction transaction = new FensaTec.Model.Transaction();
                        
                        transaction.TransactionID = (string)items[index][StringLookup.Lookup(1289521940)];
                        transaction.AppName = (string)items[index][StringLookup.Lookup(1289521746)];
                        // Price and currency affixes come from a nested price object, and the
                        // price stays as text here, unlike in sessions.
                        transaction.Price = (string)items[index][StringLookup.Lookup(1289521913)][StringLookup.Lookup(1289521571)];
                        transaction.CurrencyPrefix = (string)items[index][StringLookup.Lookup(1289521913)][StringLookup.Lookup(1289521805)];
                        transaction.CurrencySuffix = (string)items[index][StringLookup.Lookup(1289521913)][StringLookup.Lookup(1289521811)];
                        transaction.PaymentMethod = (string)items[index][StringLookup.Lookup(1289521598)];
                        // The purchase date must be an integer string within int range; it is
                        // passed to ServiceHelper.FromUnixTime.
                        transaction.PurchaseDate = ServiceHelper.FromUnixTime(int.Parse((string)items[index][StringLookup.Lookup(1289521538)]));
                        
                        transactions.Add(transaction);
                    }

                    return transactions;
                }

                return null;
            }
        }
        catch(System.Exception)
        {
        }

        return null;
    }
}
