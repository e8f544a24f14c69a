using System;
using System.Runtime.Serialization;
using Common.Data.Enums;

namespace Common.Data.Helpers.Resins
{
    /// <summary>
    /// BaseResin is the base class for any resin class
    /// </summary>
    [DataContract]
    public abstract class BaseResin
    {
        #region Construction

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="id"></param>
        protected BaseResin(int id, eResinType type)
        {
            Id = id;
            Type = type;
            // The name defaults to the id in text form, for example 42 gives "42", but the setter
            // can change it later.
            Name = Id.ToString();
            // New resins default to assignable, hollow-supported, coatable and unreleased; derived
            // types can narrow these.
            CanAssignToModel = true;
            ForceHollow = false;
            ResinPrimary = 0;
            ResinFamily = 0;
            IsHollowSupported = true;

            ShoreA = 0;
            CanBeCoated = true;
            CanBeUsedAsCoating = true;

            IsReleased = false;
        }

        #endregion //End of Construction

        #region Public properties and indexers
         /// <summary>
        /// Id: A unique running ID
        /// </summary>
        [DataMember]
        public int Id { get; private set; }

        /// <summary>
        /// Type: Type of the resin
        /// </summary>
        [DataMember]
        public eResinType Type { get; private set; }

        /// <summary>
        /// Name: always equal to the number in the String format
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// DisplayName: The display name in HEXX format.
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// family will replace referance to pce family number.
        /// </summary>
        [DataMember]
        public int ResinFamily { get; set; }

        /// <summary>
        /// Define whether the resin can be assigned to model and support (white green support as well as the debug support are the evception).
        /// Cannot be changed by the user
        /// </summary>
        [DataMember]
        public bool CanAssignToModel { get; internal set; }

        /// <summary>
        /// Define whether we want to make this model hollow.
        /// </summary>
        [DataMember]
        public bool ForceHollow { get; set; }

        /// <summary>
        /// Primary level
        /// </summary>
        [DataMember]
        public int ResinPrimary { get; set; }

        /// <summary>
        /// Hollow supported.
        /// </summary>
        [DataMember]
        public bool IsHollowSupported { get; set; }

        /// <summary>
        /// Shore A value
        /// </summary>
        [DataMember]
        public int ShoreA { get; set; }

        /// <summary>
        /// Is this material can be coated
        /// </summary>
        [DataMember]
        public bool CanBeCoated { get; set; }

        /// <summary>
        /// Is this material can be used as a coat to other materials
        /// </summary>
        [DataMember]
        public bool CanBeUsedAsCoating { get; set; }

        /// <summary>
        /// Default grid style
        /// </summary>
        [DataMember]
        public string DefaultGridStyle { get; set; }

        /// <summary>
        /// Whether this is (artificial diluted or artificial shore)
        /// </summary>
        [DataMember]
        public bool IsArtificialResin { get; set; }

        /// <summary>
        /// Whether this resin was released as public (customer got it)
        /// </summary>
        [DataMember]
        public bool IsReleased { get; set; }

        /// <summary>
        /// Time when resin was released as a Epoch UTC time
        /// </summary>
        [DataMember]
        public long? ReleasedAtEpochUtc { get; set; }
        #endregion
    }
}
