using System.Collections.Generic;

namespace PrinterDriverPBF
{
    class PrinterGender
    {
        public string ModelType { get; private set; }
        public string ModelName { get; private set; }
        public string PartialName { get; private set; }

        public PrinterGender(string modelType, string modelName, string partialName)
        {
            ModelType = modelType;
            ModelName = modelName;
            PartialName = partialName;
        }
    }

    class PrinterGenders
    {
        /// <summary>
        /// Each entry lists the model type, the full model name and the short partial name. Lookups
        /// compare strings exactly and are case-sensitive.
        /// </summary>
        static List<PrinterGender> AllGenders = new List<PrinterGender>()
        {
            new PrinterGender("Venice", "Brisavia H350", "H350"),
            new PrinterGender("Zebra", "Brisavia H550", "H550")
        };

        public static PrinterGender PrinterGenderFromModelName(string modelName)
        {
            // Returns null when no entry has exactly this full model name.
            return AllGenders.Find(gender => gender.ModelName == modelName);
        }

        /// <summary>
        /// Expands a partial name to its full model name. Any other input is returned unchanged, so
        /// "H350" becomes "Brisavia H350" while a full name passes through as given.
        /// </summary>
        public static string GetFullName(string partialOrFullName)
        {
            foreach (var gender in AllGenders)
            {
                if (gender.PartialName == partialOrFullName)
                    return gender.ModelName;
            }
            return partialOrFullName;
        }

    }

}
