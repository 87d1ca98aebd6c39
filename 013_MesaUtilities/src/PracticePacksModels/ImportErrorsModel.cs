namespace MesaUtilities.PracticePacksModels
{
    /// <summary>
    /// Container class meant to be used in the Content Management Tool error grids.
    /// </summary>
    public class ImportErrorsModel
    {
        /// <summary>
        /// Both arrays are stored as given, with no check that their lengths match.
        /// </summary>
        public ImportErrorsModel(string[] errorList, string[] errorMessages)
        {
            ErrorList = errorList;
            ErrorMessages = errorMessages;
        }

        public string[] ErrorList { get; set; }
        public string[] ErrorMessages { get; set; }
    }
}
