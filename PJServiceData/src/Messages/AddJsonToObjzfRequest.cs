namespace PJService.Data.Messages
{
    /// <summary>
    /// This class is represent a request to add a json file into an objzf file.
    /// </summary>
    public class AddJsonToObjzfRequest
    {
        /// <summary>
        /// Gets or sets the objzf file path.
        /// </summary>
        /// <value>
        /// The objzf file path.
        /// </value>
        public string ObjzfPath { get; set; }

        /// <summary>
        /// Gets or sets the target file name.
        /// </summary>
        /// <value>
        /// The target file name.
        /// </value>
        public string TargetFileName { get; set; }

        /// <summary>
        /// Gets or sets the json content.
        /// </summary>
        /// <value>
        /// The json content.
        /// </value>
        public string JsonContent { get; set; }
    }
}
