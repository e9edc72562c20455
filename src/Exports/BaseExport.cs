/*
 * Declares BaseExport, an internal class with no members.
 */
using VaultProcessor.BLL;
using LINQtoCSV;

namespace VaultProcessor.Exports
{
    class BaseExport
    {
    }
}
