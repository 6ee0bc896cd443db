using System.Globalization;

namespace Propertizer.Applications.Helpers
{
	/// <summary>
	/// A reference to a pdf object within a PDF file.
    /// </summary>
    /// <remarks>PDF references consist of 
    /// an int referring to the object number in the document's cross reference table 
    /// and a second int referring to the "generation number".  This class does 
    /// nothing with the generation number except write it to the PDF text output.
    /// </remarks>
    [System.CLSCompliant(true)]
    public class PdfReference : PdfObject
    {
		private int objNumber;
		private int generationNumber;

		/// <summary>
		/// Create a reference.
		/// </summary>
		/// <param name="objNumber">The object number.</param>
		/// <param name="generationNumber">The generation number.</param>
		public PdfReference(int objNumber,int generationNumber)
		{
            this.objNumber = objNumber;
            this.generationNumber = generationNumber;
        }

		public override string ToString() 
		{
			// For example, object 12 with generation 0 is written as "12 0 R".
			return objNumber.ToString(CultureInfo.InvariantCulture) + " " + generationNumber + " R";
		}

		/// <summary>
		/// Gets or sets the object number
		/// </summary>
		public int ObjectNumber
		{
			get { return objNumber; }
			set { objNumber = value; }
		}

		/// <summary>
		/// Gets or sets the generation number.
		/// </summary>
		/// <value>"Generation number" is always 0 in documents which have not been incrementally updated.</value>
		public int GenerationNumber
		{
			get { return generationNumber; }
			set { generationNumber = value; }
		}
	}
}
