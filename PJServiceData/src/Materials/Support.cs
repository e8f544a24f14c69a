/*
 * Extends Material with grid modifiability and a carpet dilation in millimetres. New supports
 * start modifiable with zero dilation.
 */
namespace PJService.Data.Materials
{
    using System;

    public class Support : Material, ICloneable
    {
        public Support()
            : base()
        {
            IsGridModifiable = true;
            CarpetDilationMM = 0.0f;
        }

        public Support(Support other)
            : base(other)
        {
            IsGridModifiable = other.IsGridModifiable;
            CarpetDilationMM = other.CarpetDilationMM;
        }

        public bool IsGridModifiable { get; set; }

        public float CarpetDilationMM { get; set; }

        /// <summary>
        /// Goes through the copy constructor, which passes this to the base constructor and copies
        /// both Support fields.
        /// </summary>
        public override object Clone()
        {
            return new Support(this);
        }
    }
}
