// Stand-in for SharePoint (not the real product): IDs of built-in fields, only those the project
// asks for. No field of the stand-in's data carries them.
namespace Microsoft.SharePoint
{
    using System;

    public static class SPBuiltInFieldId
    {
        public static readonly Guid ParentLeafName = new Guid("7c7a2d43-5b15-4a1c-9b0a-6b1c0a6a0001");

        public static readonly Guid ParentVersionString = new Guid("7c7a2d43-5b15-4a1c-9b0a-6b1c0a6a0002");
    }
}
