/*
 * Enumerates two data sources, DB and Server, and nothing else.
 */
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using FensaTec.Model;

namespace FensaTec.Model
{
    public enum DataSource { DB, Server};
}
