/*
 * Builds the source text of an ExecuteQuery method, in C# or VB, that runs an SPQuery against a
 * SharePoint list and returns either its items or a DataTable. The constructor fixes the language,
 * and the build and Add methods switch on it to pick the C# or VB generator. BuildCodeSnippet must
 * come first: it stores a template holding two markers, {viewfields} and {qo}, and the Add methods
 * do nothing while no template is stored. AddViewFields replaces the first marker, and each
 * AddQueryOption inserts one assignment line after the second. Reading CodeSnippet strips both
 * markers from the stored text, so it belongs last.
 */
using System;
using System.Text;
using CYROMEX.UtilityFunctions;

namespace CYROMEX.SharePoint.CQB2010
{
    public class CodeSnippetHelper
    {
        /// <summary>
        /// Holds only "csharp" or "vb", set once by the constructor; the switches below have no
        /// other case.
        /// </summary>
        string language;
        /// <summary>
        /// Null until BuildCodeSnippet runs; each Add method tests it and leaves it unchanged while
        /// it is null or empty.
        /// </summary>
        string codesnippet;

        public CodeSnippetHelper(bool csharp)
        {
            if (csharp)
            {
                language = "csharp";
            }
            else
            {
                language = "vb";
            }
        }

        public string CodeSnippet
        {
            // The getter writes the stripped text back into the field, so after one read the
            // markers are gone. Later AddViewFields calls then have nothing to replace, and
            // AddQueryOption calls find no marker to insert after. Markers never filled are
            // removed so the returned text holds no placeholders.
            get 
            {
                if (!String.IsNullOrEmpty(codesnippet))
                {
                    codesnippet = codesnippet.Replace("{viewfields}", "");
                    codesnippet = codesnippet.Replace("{qo}", "");
                }
                return codesnippet; 
            }
        }

        /// <summary>
        /// Replaces any earlier snippet, dropping the view fields and options added to it.
        /// </summary>
        public void BuildCodeSnippet(bool returnDataTable, bool isObjectModel, string query)
        {
            switch (language)
            {
                case "csharp":
                    codesnippet = BuildCodeSnippetInCSharp(returnDataTable, isObjectModel, query);
                    break;
                case "vb":
                    codesnippet = BuildCodeSnippetInVB(returnDataTable, isObjectModel, query);
                    break;
            }
        }

        public void AddViewFields(string viewfields)
        {
            if (!String.IsNullOrEmpty(viewfields) && !String.IsNullOrEmpty(codesnippet))
            {
                string viewfieldsText = null;

                // Double quotes become single quotes so the CAML fits inside the generated
                // double-quoted string literal; XML allows either quote around attribute values.
                viewfields = viewfields.Replace("\"", "'");
                switch (language)
                {
                    case "csharp":
                        viewfieldsText = AddViewfieldsinCSharp(viewfields);
                        break;
                    case "vb":
                        viewfieldsText = AddViewfieldsinVB(viewfields);
                        break;
                }

                if(!String.IsNullOrEmpty(viewfieldsText))
                {
                    // Only the first call after a build has an effect, because this replacement
                    // removes the marker.
                    codesnippet = codesnippet.Replace("{viewfields}", viewfieldsText);
                }
            }
        }

        /// <summary>
        /// Handles a bool option. Nothing is added when the generator returns null, which happens
        /// when isObjectModel is false.
        /// </summary>
        public void AddQueryOption(string queryOptionName, bool queryOptionValue, bool isObjectModel)
        {
            if (!String.IsNullOrEmpty(queryOptionName) && !String.IsNullOrEmpty(codesnippet))
            {
                string queryOptionText = null;

                switch (language)
                {
                    case "csharp":
                        queryOptionText = AddQueryOptionInCSharp(queryOptionName, queryOptionValue, isObjectModel);
                        break;
                    case "vb":
                        queryOptionText = AddQueryOptionInVB(queryOptionName, queryOptionValue, isObjectModel);
                        break;
                }

                if (!String.IsNullOrEmpty(queryOptionText))
                {
                    // 4 is the length of "{qo}", so the text goes directly after the marker. Each
                    // new line lands ahead of those added before, so options appear in reverse
                    // order of the calls: adding RowLimit and then Folder puts the Folder line
                    // first.
                    codesnippet = codesnippet.Insert(codesnippet.IndexOf("{qo}") + 4, queryOptionText);
                }
            }
        }

        /// <summary>
        /// Follows the same flow for a date option, which is written as year, month and day only.
        /// </summary>
        public void AddQueryOption(string queryOptionName, DateTime queryOptionValue, bool isObjectModel)
        {
            if (!String.IsNullOrEmpty(queryOptionName) && !String.IsNullOrEmpty(codesnippet))
            {
                string qoText = null;

                switch (language)
                {
                    case "csharp":
                        qoText = AddQueryOptionInCSharp(queryOptionName, queryOptionValue, isObjectModel);
                        break;
                    case "vb":
                        qoText = AddQueryOptionInVB(queryOptionName, queryOptionValue, isObjectModel);
                        break;
                }

                if (!String.IsNullOrEmpty(qoText))
                {
                    codesnippet = codesnippet.Insert(codesnippet.IndexOf("{qo}") + 4, qoText);
                }
            }
        }

        public void AddQueryOption(string queryOptionName, string queryOptionValue, bool isObjectModel)
        {
            // Unlike the other overloads, this one also skips an empty value.
            if (!String.IsNullOrEmpty(queryOptionName) && !String.IsNullOrEmpty(queryOptionValue)  && !String.IsNullOrEmpty(codesnippet))
            {
                string qoText = null;

                switch (language)
                {
                    case "csharp":
                        qoText = AddQueryOptionInCSharp(queryOptionName, queryOptionValue, isObjectModel);
                        break;
                    case "vb":
                        qoText = AddQueryOptionInVB(queryOptionName, queryOptionValue, isObjectModel);
                        break;
                }

                if (!String.IsNullOrEmpty(qoText))
                {
                    codesnippet = codesnippet.Insert(codesnippet.IndexOf("{qo}") + 4, qoText);
                }
            }
        }

        /// <summary>
        /// The markers are appended with no line break. Every text later put in their place ends
        /// with " \n", so lines stay separate, and a stripped marker leaves nothing behind.
        /// </summary>
        private string BuildCodeSnippetInCSharp(bool returnDataTable, bool isObjectModel, string query)
        {
           
            StringBuilder sb = new StringBuilder();

            if (returnDataTable)
            {
                sb.Append("private DataTable ExecuteQuery(SPList list) \n");
            }
            else
            {
                sb.Append("private SPListItemCollection ExecuteQuery(SPList list) \n");
            }

            sb.Append("{ \n");
            sb.Append("   SPQuery qry = new SPQuery(); \n");
            // With no query given, no Query assignment line is written at all.
            if (!string.IsNullOrEmpty(query))
            {
                query = query.Replace("\"", "'");
                sb.Append("   qry.Query = \"" + query + "\"; \n");
            }

            sb.Append("{viewfields}");
            sb.Append("{qo}");
            if (returnDataTable)
            {
                sb.Append("   return list.GetItems(qry).GetDataTable(); \n");
            }
            else
            {
                sb.Append("   return list.GetItems(qry); \n");
            }
            sb.Append("} \n");

            return sb.ToString();
        }

        /// <summary>
        /// Mirrors the C# template in VB syntax, with no braces or semicolons and End Function
        /// closing the body.
        /// </summary>
        private string BuildCodeSnippetInVB(bool returnDataTable, bool isObjectModel, string query)
        {
            StringBuilder sb = new StringBuilder();

            if (returnDataTable)
            {
                sb.Append("Private Function ExecuteQuery(ByVal list As SPList) As DataTable \n");
            }
            else
            {
                sb.Append("Private Function ExecuteQuery(ByVal list As SPList) As SPListItemCollection \n");
            }

            sb.Append("   Dim qry As SPQuery = New SPQuery() \n");
            if (!string.IsNullOrEmpty(query))
            {
                query = query.Replace("\"", "'");
                sb.Append("   qry.Query = \"" + query + "\" \n");
            }

            sb.Append("{viewfields}");
            sb.Append("{qo}");
            if (returnDataTable)
            {
                sb.Append("   return list.GetItems(qry).GetDataTable() \n");
            }
            else
            {
                sb.Append("   return list.GetItems(qry) \n");
            }
            sb.Append("End Function \n");

            return sb.ToString();
        }
               

        /// <summary>
        /// The CAML has already had its double quotes turned into single quotes by AddViewFields,
        /// so the literal stays well formed.
        /// </summary>
        private string AddViewfieldsinCSharp(string viewfields)
        {
            return "   qry.ViewFields = \"" + viewfields + "\"; \n";
        }

        private string AddViewfieldsinVB(string viewfields)
        {
            return "   qry.ViewFields = \"" + viewfields + "\" \n";
        }

        private string AddQueryOptionInCSharp(string queryOptionName, bool queryOptionValue, bool isObjectModel)
        {
            string qoInCSharp = null;
            if (isObjectModel)
            {
                // bool.ToString gives "True" or "False"; lowering it yields the C# literals true
                // and false.
                qoInCSharp = "   qry." + queryOptionName + " = " + queryOptionValue.ToString().ToLower() + "; \n";
            }
            return qoInCSharp;
        }

        private string AddQueryOptionInCSharp(string queryOptionName, DateTime queryOptionValue, bool isObjectModel)
        {
            string qoInCSharp = null;
            if (isObjectModel)
            {
                // Only year, month and day are written, without leading zeros, so the time of day
                // is dropped: a value on day 5 of month 3 of year Y becomes new DateTime(Y, 3, 5).
                qoInCSharp = "   qry." + queryOptionName + " = new DateTime(" + queryOptionValue.Year.ToString() + ", " + queryOptionValue.Month.ToString() + ", " + queryOptionValue.Day.ToString() + "); \n";
            }
            return qoInCSharp;
        }

        private string AddQueryOptionInCSharp(string queryOptionName, string queryOptionValue, bool isObjectModel)
        {
            string qoInCSharp = null;
            if (isObjectModel)
            {
                // Numeric options are emitted bare, Folder becomes a folder lookup through the
                // list's parent web, and any other name becomes a quoted string.
                switch (queryOptionName)
                {
                    case "RowLimit":
                    case "MeetingInstanceID":
                        // The value is copied as written, so it must already be a valid numeric
                        // expression for the generated code to compile.
                        qoInCSharp = "   qry." + queryOptionName + " = " + queryOptionValue + "; \n";
                        break;
                    case "Folder":
                        // The value is placed as written inside the quotes of the GetFolder call.
                        qoInCSharp = "   qry." + queryOptionName + " = list.ParentWeb.GetFolder(\"" + queryOptionValue + "\"); \n";
                        break;
                    case "CalendarDate":
                        // An ISO 8601 date is written as a DateTime; any other text is emitted
                        // unchanged, without quotes.
                        DateTime? givenDate = CYROMEX.UtilityFunctions.CAML.CreateDateFromISO8601DateTime(queryOptionValue);
                        qoInCSharp = givenDate.HasValue ? AddQueryOptionInCSharp(queryOptionName, givenDate.Value, isObjectModel) : "   qry." + queryOptionName + " = " + queryOptionValue + "; \n";
                        break;
                    default:
                        // Quotes become single quotes, as in the query, to fit the literal.
                        qoInCSharp = "   qry." + queryOptionName + " = \"" + queryOptionValue.Replace("\"", "'") + "\"; \n";
                        break;
                }
            }
            return qoInCSharp;
        }
             
        private string AddQueryOptionInVB(string queryOptionName, bool queryOptionValue, bool isObjectModel)
        {
            string qoInVB = null;
            if (isObjectModel)
            {
                // VB accepts True and False exactly as bool.ToString writes them, so no lowering
                // is needed.
                qoInVB = "   qry." + queryOptionName + " = " + queryOptionValue.ToString() + " \n";
            }
            return qoInVB;
        }

        private string AddQueryOptionInVB(string queryOptionName, DateTime queryOptionValue, bool isObjectModel)
        {
            string qoInVB = null;
            if (isObjectModel)
            {
                // VB keywords are not case sensitive, so the lower-case new here compiles as New.
                qoInVB = "   qry." + queryOptionName + " = new DateTime(" + queryOptionValue.Year.ToString() + ", " + queryOptionValue.Month.ToString() + ", " + queryOptionValue.Day.ToString() + ") \n";
            }
            return qoInVB;
        }
              
        /// <summary>
        /// Uses the same cases as the C# version, but without semicolons.
        /// </summary>
        private string AddQueryOptionInVB(string queryOptionName, string queryOptionValue, bool isObjectModel)
        {
            string qoInVB = null;
            if (isObjectModel)
            {
                switch (queryOptionName)
                {
                    case "RowLimit":
                    case "MeetingInstanceID":
                        qoInVB = "   qry." + queryOptionName + " = " + queryOptionValue + " \n";
                        break;
                    case "Folder":
                        qoInVB = "   qry." + queryOptionName + " = list.ParentWeb.GetFolder(\"" + queryOptionValue + "\") \n";
                        break;
                    case "CalendarDate":
                        // Checks for the shape yyyy-MM-ddTHH:mm:ssZ: 20 characters, with dashes at
                        // 4 and 7, T at 10 and Z at 19. Text of any other shape falls through and
                        // is emitted bare.
                        if (queryOptionValue.Length == 20 &&
                            queryOptionValue.Substring(4, 1) == "-" &&
                            queryOptionValue.Substring(7, 1) == "-" &&
                            queryOptionValue.Substring(10, 1) == "T" &&
                            queryOptionValue.Substring(19, 1) == "Z")
                        {

                            DateTime? givenDate = CYROMEX.UtilityFunctions.CAML.CreateDateFromISO8601DateTime(queryOptionValue);
                            // Written as a DateTime, as for a DateTime value.
                            return AddQueryOptionInVB(queryOptionName, (DateTime)givenDate, isObjectModel);
                        }
                        qoInVB = "   qry." + queryOptionName + " = " + queryOptionValue + " \n";
                        break;
                    default:
                        // Quotes become single quotes, as in the C# version, to keep the VB string
                        // literal intact.
                        qoInVB = "   qry." + queryOptionName + " = \"" + queryOptionValue.Replace("\"", "'") + "\" \n";
                        break;
                }
            }
            return qoInVB;
        }

           }
}
