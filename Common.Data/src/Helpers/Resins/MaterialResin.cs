using Common.Data.Enums;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    /// <summary>
    /// MaterialResin is the resin of the base material
    /// </summary>
    [DataContract]
    public class MaterialResin : ActualRGBAResin
    {
        #region Construction

        /// <summary>
        /// Default Construction
        /// </summary>
        public MaterialResin()
            : this(0)
        {

        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="id"></param>
        public MaterialResin(int id)
            :base(id, eResinType.Material)
        {
            // The setter also recomputes CanAssignToModel, giving true at construction because the
            // base constructor made the resin printable.
            UseInDmOnly = false;
        }

        #endregion //End of Construction

		/// <summary>
		/// Whether this resin is to be used in combination of other resins for digital material (used after 7.3.0)
		/// </summary>
		[DataMember]
		public bool UseInDmOnly
		{
			get { return useInDmOnly; }
			set
			{
				useInDmOnly = value;
				// CanAssignToModel is derived from UseInDmOnly and IsPrintable, so every change to
				// either must recompute it.
				SetCanAssignToModelFlag();
			}
		}
        private bool useInDmOnly;

        /// <summary>
        /// IsPrintable: is the resin printable (model) or not (support)
        /// </summary>
        [DataMember]
        public override bool IsPrintable
        {
            get { return base.IsPrintable; }
            set
            {
                base.IsPrintable = value;
                // IsPrintable is assigned in the base constructor before useInDmOnly is set, so
                // the recompute reads false at that point.
                SetCanAssignToModelFlag();
            }
        }

        private void SetCanAssignToModelFlag()
        {
            // Assignable only when the resin is printable and not limited to digital materials;
            // either condition clears the flag.
            CanAssignToModel = true;

			if (UseInDmOnly)
			{
				CanAssignToModel = false;
			}

            if (!IsPrintable)
            {
                CanAssignToModel = false;
            }
        }
    }

}
