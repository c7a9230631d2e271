// Stand-in for SharePoint (not the real product): a user entered in a PeopleEditor.
namespace Microsoft.SharePoint.WebControls
{
    public class PickerEntity
    {
        public string DisplayText { get; set; }

        public bool IsResolved { get; set; }

        internal PeopleEditor Editor { get; set; }

        /// <summary>
        /// Takes the entity out of the PeopleEditor it was entered in.
        /// </summary>
        public void Clear()
        {
            if (this.Editor != null)
            {
                this.Editor.Entities.Remove(this);
            }
        }
    }
}
