/*
 * Builds and searches a list of name-and-type suggestions for auto-completion, returning them as
 * display strings. AutoCompleteSuggestionCollection holds AutoCompleteSuggestionItem objects,
 * added directly or built from an IdealFieldInfo's FieldName and DataType. It formats each match
 * as the name padded to 50 characters, followed by a friendly type label in braces. Each item
 * keeps its name plus any extra search terms, and prefix and substring tests run
 * case-insensitively over all of them. The fuzzy test compares the search string only with each
 * space-separated word of the name, using Levenshtein distance. Every returned list is sorted with
 * the default string comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraVik.Data.Fields.Info;

namespace PriraVik.Data.AutoComplete
{
    public class AutoCompleteSuggestionCollection : IAutoCompleteSuggestionCollection
    {
        /// <summary>
        /// Items stay in insertion order; sorting is applied only to the string lists built from
        /// them.
        /// </summary>
        List<AutoCompleteSuggestionItem> _items;

        /// <summary>
        /// Formats every item and sorts the result. Because names are padded to 50 characters,
        /// entries sort by name first. For example, "Amount" typed SqlMoney becomes "Amount", then
        /// 44 spaces, then "{Money}". PadRight never truncates, so a longer name is followed
        /// directly by its label.
        /// </summary>
        public List<string> SuggestionList
        {
            get
            {
                List<string> suggestionList = new List<string>(_items.Count);
                foreach(AutoCompleteSuggestionItem item in _items)
                {
                    suggestionList.Add(item.ItemName.PadRight(50) + "{" + FrendifyTypeName(item.DataType) + "}");
                }

                suggestionList.Sort();
                return suggestionList;
            }
        }

        public AutoCompleteSuggestionCollection() : this(0) { }

        /// <summary>
        /// The size only presets the list capacity; the collection still starts empty.
        /// </summary>
        public AutoCompleteSuggestionCollection(int startingListSize)
        {
            _items = new List<AutoCompleteSuggestionItem>(startingListSize);
        }

        public AutoCompleteSuggestionCollection(AutoCompleteSuggestionItem newItem)
            : this(1)
        {
            Add(newItem);
        }

        public AutoCompleteSuggestionCollection(ICollection<AutoCompleteSuggestionItem> newItems)
            : this(newItems.Count)
        {
            AddRange(newItems);
        }

        /// <summary>
        /// Passing null throws NullReferenceException when FieldData.Count is read, before any item
        /// is added.
        /// </summary>
        public AutoCompleteSuggestionCollection(List<IdealFieldInfo> FieldData)
            : this(FieldData.Count)
        {
            AddRange(FieldData);
        }

        public void Add(AutoCompleteSuggestionItem newItem)
        {
            _items.Add(newItem);
        }

        /// <summary>
        /// Only the field name and type are copied, with no extra search terms, so the field is
        /// matched on its name alone.
        /// </summary>
        public void Add(IdealFieldInfo newItem)
        {
            _items.Add(new AutoCompleteSuggestionItem(newItem.FieldName, newItem.DataType));
        }

        public void AddRange(List<IdealFieldInfo> newItems)
        {
            foreach(IdealFieldInfo fieldInfo in newItems)
                Add(fieldInfo);
        }

        public void AddRange(ICollection<AutoCompleteSuggestionItem> newItems)
        {
            foreach(AutoCompleteSuggestionItem suggestionItem in newItems)
                Add(suggestionItem);
        }

        /// <summary>
        /// Returns results in two tiers. First come items whose name or any search term starts with
        /// SearchString, sorted. Then come items that contain it elsewhere, also sorted. For "na"
        /// over "Name", "FirstName" and "Date", the result is "Name", then "FirstName", and "Date"
        /// is dropped. Only the empty string returns everything; a null SearchString takes the
        /// search branch, where ToLower on it throws once an item is tested.
        /// </summary>
        public List<string> GetSuggestions(string SearchString)
        {
            if(SearchString != string.Empty)
            {
                List<AutoCompleteSuggestionItem> intermediateList = _items.FindAll(suggestionItem => suggestionItem.StartsWith(SearchString));
                List<string> actualList = new List<string>(intermediateList.Count);
                foreach(AutoCompleteSuggestionItem suggestionItem in intermediateList)
                {
                    actualList.Add(suggestionItem.ItemName.PadRight(50) + "{" + FrendifyTypeName(suggestionItem.DataType) + "}");
                }
                actualList.Sort();

                // The first tier is copied so actualList can be reused for the second tier.
                List<string> suggestionList = new List<string>(actualList.Count);
                suggestionList.AddRange(actualList);

                intermediateList.Clear();
                // actualList must be emptied here, or the first-tier strings would be appended a
                // second time after the second tier.
                actualList.Clear();

                // Excluding prefix matches keeps an item from appearing in both tiers.
                intermediateList = _items.FindAll(suggestionItem => !suggestionItem.StartsWith(SearchString) && suggestionItem.Contains(SearchString));
                foreach(AutoCompleteSuggestionItem suggestionItem in intermediateList)
                {
                    actualList.Add(suggestionItem.ItemName.PadRight(50) + "{" + FrendifyTypeName(suggestionItem.DataType) + "}");
                }
                actualList.Sort();

                suggestionList.Capacity += actualList.Count;
                suggestionList.AddRange(actualList);

                return suggestionList;
            }
            else
            {
                return SuggestionList;
            }
        }

        /// <summary>
        /// There is no empty-string shortcut here, and extra search terms are ignored; only the
        /// words of ItemName are compared. For "adress" with distance 1, the item "Home Address"
        /// yields the words "Home" and "Address". The distance from "adress" to "address" is 1, so
        /// the item matches.
        /// </summary>
        public List<string> GetSuggestions(string SearchString, int LevenshteinDistance)
        {
            List<AutoCompleteSuggestionItem> intermediateList = _items.FindAll(suggestionItem => suggestionItem.FuzzyMatch(SearchString, LevenshteinDistance));
            List<string> actualList = new List<string>(intermediateList.Count);
            foreach(AutoCompleteSuggestionItem suggestionItem in intermediateList)
            {
                actualList.Add(suggestionItem.ItemName.PadRight(50) + "{" + FrendifyTypeName(suggestionItem.DataType) + "}");
            }

            actualList.Sort();
            return actualList;
        }

        /// <summary>
        /// Chooses the label by short type name. Three numeric SQL types share "Number", and any
        /// other type shows its full name, such as "System.Boolean". A null type gives an empty
        /// label, so the display ends in "{}".
        /// </summary>
        string FrendifyTypeName(Type FieldType)
        {
            if(FieldType == null)
                return string.Empty;
            switch(FieldType.Name)
            {
                case "SqlString": return "Text";
                case "SqlDateTime": return "Date";
                case "SqlInt32":
                case "SqlDouble":
                case "SqlDecimal": return "Number";
                case "SqlMoney": return "Money";
                default: return FieldType.FullName;
            }
        }
    }

    /// <summary>
    /// Stores one suggestion: its display name, an optional type, and search terms with the name
    /// always first.
    /// </summary>
    public class AutoCompleteSuggestionItem
    {
        string _itemName;
        Type _dataType;
        List<string> _itemSearchParams;

        public string ItemName
        {
            get
            {
                return _itemName;
            }
        }

        public Type DataType
        {
            get
            {
                return _dataType;
            }
        }

        public AutoCompleteSuggestionItem(string itemName, Type dataType, List<string> itemSearchParams)
        {
            _itemName = itemName;
            _dataType = dataType;
            // The capacity is one more than the extra terms because the item name is inserted
            // ahead of them. A null itemSearchParams throws here.
            _itemSearchParams = new List<string>(itemSearchParams.Count + 1);
            _itemSearchParams.Add(itemName);
            _itemSearchParams.AddRange(itemSearchParams);
        }

        public AutoCompleteSuggestionItem(string itemName, Type dataType) : this(itemName, dataType, new List<string>(0)) { }
        /// <summary>
        /// With no type, the item's display string ends in empty braces.
        /// </summary>
        public AutoCompleteSuggestionItem(string itemName) : this(itemName, null, new List<string>(0)) { }

        public bool StartsWith(string SearchString)
        {
            // Both sides are lowered with the current culture. A single matching term, whether the
            // name or an extra term, is enough.
            return _itemSearchParams.FindAll(SearchParam => SearchParam.ToLower().StartsWith(SearchString.ToLower())).Count > 0;
        }

        public bool Contains(string SearchString)
        {
            return _itemSearchParams.FindAll(SearchParam => SearchParam.ToLower().Contains(SearchString.ToLower())).Count > 0;
        }

        /// <summary>
        /// Splitting on single spaces turns consecutive spaces into empty words. An empty word's
        /// distance equals the search length, so a search no longer than LevenshteinDistance then
        /// matches.
        /// </summary>
        public bool FuzzyMatch(string SearchString, int LevenshteinDistance)
        {
            List<string> words = new List<string>();
            words.AddRange(ItemName.Split(' '));
            foreach(string itemName in words)
            {
                if(ComputeLevenshteinDistance(SearchString.ToLower(), itemName.ToLower()) <= LevenshteinDistance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the Levenshtein Distance between two strings
        /// </summary>
        /// <param name="String1">The first string to evaluate</param>
        /// <param name="String2">The second string to evaluate</param>
        /// <returns>The Levenshtein Distance between the argument strings</returns>
        public static int ComputeLevenshteinDistance(string String1, string String2)
        {
            int str1Length = String1.Length;
            int str2Length = String2.Length;

            // d[i, j] will hold the edit distance between the first i characters of String1 and
            // the first j characters of String2.
            int[,] d = new int[str1Length + 1, str2Length + 1];

            // An empty side makes the distance the other side's length, so no matrix filling is
            // needed.
            if(str1Length == 0)
                return str2Length;

            if(str2Length == 0)
                return str1Length;

            // The first column and first row hold the cost of deleting or inserting that many
            // characters from nothing.
            for(int i = 0; i <= str1Length; d[i, 0] = i++) ;

            for(int j = 0; j <= str2Length; d[0, j] = j++) ;

            for(int i = 1; i <= str1Length; i++)
            {
                for(int j = 1; j <= str2Length; j++)
                {
                    int cost = (String2[j - 1] == String1[i - 1]) ? 0 : 1;

                    // Takes the cheapest of deletion, insertion and substitution-or-match. For
                    // "cat" against "cut", only the middle pair differs, so the last cell is 1.
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[str1Length, str2Length];
        }
    }
}
