// Stand-in for SharePoint (not the real product): the error SharePoint raises.
namespace Microsoft.SharePoint
{
    using System;

    public class SPException : Exception
    {
        public SPException(string message)
            : base(message)
        {
        }
    }
}
