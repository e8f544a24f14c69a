/*
 * Represents a color as red, green, blue and alpha bytes plus a shore byte, defaulting to opaque
 * black with shore 255. Values can be read through an enum indexer, set in one step through
 * UpdateValues, copied with selective overrides by Clone, or built by Create from bytes or a list.
 * Equality and hashing both use all five bytes, so instances can serve as dictionary keys or set
 * members.
 */
using System.Collections.Generic;

namespace PJService.Data
{
    public class RGBAColor
    {
        public const byte DefaultRed = 0;
        public const byte DefaultGreen = 0;
        public const byte DefaultBlue = 0;
        /// <summary>
        /// Alpha 255 with zero color channels gives the black the parameterless constructor
        /// produces.
        /// </summary>
        public const byte DefaultAlpha = 255;
        public const byte DefaultShore = 255;

        #region Public Properties

        /// <summary>
        /// The red channel value of the RGBAColor
        /// </summary>
        public byte Red { get; set; }

        /// <summary>
        /// The green channel value of the RGBAColor
        /// </summary>
        public byte Green { get; set; }

        /// <summary>
        /// The blue channel value of the RGBAColor
        /// </summary>
        public byte Blue { get; set; }

        /// <summary>
        /// The Alpha channel value of the RGBAColor
        /// </summary>
        public byte Alpha { get; set; }

        /// <summary>
        /// The Shore value of the RGBAColor
        /// </summary>
        public byte Shore { get; set; }

        /// <summary>
        /// Gets the properties of RGBAColor
        /// </summary>
        public byte this[eRGBAColorProperty rgbaColorProperty]
        {
            // Each enum member maps to its property; any other value, such as a cast integer,
            // throws NotImplementedException.
            get
            {
                switch (rgbaColorProperty)
                {
                    case eRGBAColorProperty.Red:
                        return Red;
                    case eRGBAColorProperty.Green:
                        return Green;
                    case eRGBAColorProperty.Blue:
                        return Blue;
                    case eRGBAColorProperty.Alpha:
                        return Alpha;
                    case eRGBAColorProperty.Shore:
                        return Shore;
                    default:
                        throw new System.NotImplementedException();
                }
            }

            // The setter is internal, so outside this assembly the indexer is read-only while the
            // named properties stay publicly settable.
            internal set
            {
                switch (rgbaColorProperty)
                {
                    case eRGBAColorProperty.Red:
                        Red = value;
                        break;
                    case eRGBAColorProperty.Green:
                        Green = value;
                        break;
                    case eRGBAColorProperty.Blue:
                        Blue = value;
                        break;
                    case eRGBAColorProperty.Alpha:
                        Alpha = value;
                        break;
                    case eRGBAColorProperty.Shore:
                        Shore = value;
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// create a default RGBA color instance, with black
        /// </summary>
        public RGBAColor()
        {
            Red = DefaultRed;
            Green = DefaultGreen;
            Blue = DefaultBlue;
            Alpha = DefaultAlpha;
            Shore = DefaultShore;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// updates RGBAColor values by another RGBAColor
        /// </summary>
        internal void UpdateValues(RGBAColor rGBAColor)
        {
            // Copies all five bytes, shore included; a null argument throws
            // NullReferenceException.
            UpdateValues(rGBAColor.Red, rGBAColor.Green, rGBAColor.Blue, rGBAColor.Alpha, rGBAColor.Shore);
        }

        /// <summary>
        /// updates RGBAColor values by parameters
        /// </summary>
        internal void UpdateValues(byte red, byte green, byte blue, byte alpha, byte shore)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
            Shore = shore;
        }

        /// <summary>
        /// Clone the current RGBA instance
        /// </summary>
        public RGBAColor Clone(byte? red = null, byte? green = null, byte? blue = null, byte? alpha = null, byte? shore = null)
        {
            RGBAColor result = new RGBAColor();
            // Each null argument falls back to this instance's value, so Clone(red: 255) on
            // (0,0,0,255,255) gives (255,0,0,255,255).
            result.UpdateValues(red ?? this.Red, green ?? this.Green, blue ?? this.Blue, alpha ?? this.Alpha, shore ?? this.Shore);
            return result;
        }

        /// <summary>
        /// Alpha and shore default to 255 when omitted.
        /// </summary>
        public static RGBAColor Create(byte red, byte green, byte blue, byte alpha = DefaultAlpha, byte shore = DefaultShore)
        {
            RGBAColor result = new RGBAColor();
            result.UpdateValues(red, green, blue, alpha, shore);
            return result;
        }

        public static RGBAColor Create(List<byte> rgbaValues)
        {
            RGBAColor result = new RGBAColor();
            // The list needs at least four entries or indexing throws ArgumentOutOfRangeException.
            // A fifth entry is used as shore only when the count is exactly 5, so a list of six
            // falls back to shore 255.
            result.UpdateValues( rgbaValues[0],
                                 rgbaValues[1],
                                 rgbaValues[2],
                                 rgbaValues[3],
                                 rgbaValues.Count == 5 ? rgbaValues[4] : DefaultShore
                               );
            return result;
        }

        #endregion

        #region Equatibility

        public override bool Equals(object obj)
        {
            // The is check also rejects null, so Equals(null) returns false.
            if (!(obj is RGBAColor)) return false;

            RGBAColor other = obj as RGBAColor;

            if (this.Alpha != other.Alpha ||
                this.Blue != other.Blue ||
                this.Green != other.Green ||
                this.Red != other.Red ||
                this.Shore != other.Shore)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Overflows are okay, just wrap around
            int hash = 17;
            // Multiplying by 23 before each add keeps the channel order significant: red 1 with
            // green 0 hashes to 9016, while red 0 with green 1 gives 8994.
            unchecked
            {
                hash = hash * 23 + this.Red;
                hash = hash * 23 + this.Green;
                hash = hash * 23 + this.Blue;
                hash = hash * 23 + this.Alpha;
                hash = hash * 23 + this.Shore;
            }

            return hash;
        }

        #endregion

        public override string ToString()
        {
            // The default color prints as "R=0, G=0, B=0, A=255, S=255".
            return $"R={Red}, G={Green}, B={Blue}, A={Alpha}, S={Shore}";
        }

        /// <summary>
        /// Member order is Red, Green, Blue, Alpha, Shore, the same order as positions 0 to 4 in
        /// the list overload of Create.
        /// </summary>
        public enum eRGBAColorProperty { Red, Green, Blue, Alpha, Shore }
    }
}
