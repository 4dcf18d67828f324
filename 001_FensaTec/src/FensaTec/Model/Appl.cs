/*
 * Appl holds the fields of one application entry as plain get/set properties: identity, name,
 * type, price, status, activation code, description, API mode, payment methods and modes,
 * remaining seconds, duration and expiry date. The two internal RetrieveApplObject overloads are
 * its loading entry points. Each switches on a DataSource, hands off to a private helper for
 * either the database or the server, and returns that helper's result typed as object. The
 * overload with three arguments fetches a single entry, and the one with two fetches a list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FensaTec.DBA;
using FensaTec.Resources;

namespace FensaTec.Model
{
    public class Appl
    {
        string pid;
        public string Pid
        {
            get
            { return pid; }
            set
            { pid = value; }
        }

        string name;
        public string Name
        {
            get
            { return name; }
            set
            { name = value; }
        }

        string applicationType; 
        public string ApplicationType
        {
            get
            { return applicationType; }
            set
            { applicationType = value; }
        }     
        double price;
        public double Price
        {
            get
            { return price; }
            set
            { price = value; }
        }

        string status;
        public string Status
        {
            get
            { return status; }
            set
            { status = value; }
        }

        string activationCode;
        public string ActivationCode
        {
            get
            { return activationCode; }
            set
            { activationCode = value; }
        }

        string description;
        public string Description
        {
            get
            { return description; }
            set
            { description = value; }
        }

        string apiMode;
        public string ApiMode
        {
            get
            { return apiMode; }
            set
            { apiMode = value; }
        }

        List<string> paymentMethods;
        public List<string> PaymentMethods
        {
            get
            { return paymentMethods; }
            set
            { paymentMethods = value; }
        }

        /// <summary>
        /// Keyed by string, with each key mapped to a PaymentMode; it is kept apart from the flat
        /// PaymentMethods list of names.
        /// </summary>
        Dictionary<string,PaymentMode> paymentModes;
        public Dictionary<string, PaymentMode> PaymentModes
        {
            get { return paymentModes; }
            set { paymentModes = value; }
        }
        /// <summary>
        /// SecondsLeft, Duration and ExpiryDate are independent fields, and none is computed from
        /// another here.
        /// </summary>
        int secondsLeft;
        public int SecondsLeft
        {
            get
            {
                return secondsLeft;
            }
            set
            {
                secondsLeft = value;
            }
        }
        string duration;
        public string Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }
        DateTime expiryDate;
        public DateTime ExpiryDate
        {
            get
            {
                return expiryDate; 
            }
            set
            {
                expiryDate  = value;
            }
        }
        private static List<Appl> RetrieveApplObjectsFromServer(string url)
        {
            return null;
        }
        private static Appl RetrieveSelectedApplObjectFromServer(string url)
        {
            return null;
        }
        private static List<Appl> RetrieveApplObjectsFromDB(string tableName)
        {
            
            return null;
        }

        private static Appl RetrieveSelectedApplObjectsFromDB(string table,string pid)
        {

            return null;
        }



        /// <summary>
        /// Single-entry lookup: the third argument is passed as the pid to the DB helper and as the
        /// url to the server helper, while table is used only on the DB path. A DataSource other
        /// than DB or Server falls out of the switch and yields null.
        /// </summary>
        internal static object RetrieveApplObject(DataSource src,string table,string url)
        {
            switch(src)
            {
                case DataSource.DB:
                    return RetrieveSelectedApplObjectsFromDB(table,url);
                case DataSource.Server:
                    return RetrieveSelectedApplObjectFromServer(url);
            }
            return null;
        }
        /// <summary>
        /// List lookup: the one string argument is the DB table name and also, on the Server path,
        /// the url. Callers receive object and must cast it to List&lt;Appl&gt;; a source that
        /// matches no case yields null.
        /// </summary>
        internal static object RetrieveApplObject(DataSource src,string table)
        {
            switch(src)
            {
                case DataSource.Server:
                    return RetrieveApplObjectsFromServer(table);
                case DataSource.DB:
                    return RetrieveApplObjectsFromDB(table);
            }
            return null;
        }
    }
}
