using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Common.Data.Enums;

namespace Common.Data.Helpers
{
	#region RGBA color class

	/// <summary>
	/// RGBA color class.
	/// Represents a color with Alpha channel.
	/// </summary>
	[DataContract]
	public class RGBAColor
	{
        #region Constructor
        /// <summary>
        /// Default values give opaque black with full shore; Create with no arguments gives the
        /// same result.
        /// </summary>
        public const byte DefaultRed = 0;
        public const byte DefaultGreen = 0;
        public const byte DefaultBlue = 0;
        public const byte DefaultAlpha = 255;
        /// <summary>
        /// Shore travels with the colour as a fifth byte channel even though it is not a colour
        /// component.
        /// </summary>
        public const byte DefaultShore = 255;

        /// <summary>
        /// Default cTor, sets the color to be black with no transperancy.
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

        #region Indexers
        public enum eRGBAColorProperty { Red, Green, Blue, Alpha, Shore }

        /// <summary>
        /// Getting by property works for everyone, but only this assembly can set through the
        /// indexer. Casting any other number to the enum throws NotImplementedException.
        /// </summary>
        public byte this[eRGBAColorProperty rgbaColorProperty] 
		{ 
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
						throw new NotImplementedException();
				}
			} 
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
						throw new NotImplementedException();
				}
			} 
		}
		#endregion

		#region Public properties
		[DataMember]
        public byte Red{ get; internal set; }

		[DataMember]
		public byte Green { get; internal set; }

		[DataMember]
		public byte Blue { get; internal set; }

		[DataMember]
		public byte Alpha { get; internal set; }

        [DataMember]
        public byte Shore { get; internal set; }
		#endregion

        #region Utils

        #region Public methods
        /// <summary>
        /// Updates values for the properties for all properties.
        /// </summary>
        /// <param name="rGBAColor"></param>
        internal void UpdateValues(RGBAColor rGBAColor)
        {
            // Copies all five channels at once, including Shore. A null source throws
            // NullReferenceException.
            UpdateValues(rGBAColor.Red, rGBAColor.Green, rGBAColor.Blue, rGBAColor.Alpha, rGBAColor.Shore);
        }

        /// <summary>
        /// Updates properties values for the properties.
        /// </summary>
        /// <param name="red"></param>
        /// <param name="green"></param>
        /// <param name="blue"></param>
        /// <param name="alpha"></param>
        internal void UpdateValues(byte red, byte green, byte blue, byte alpha, byte shore)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
            Shore = shore;
        }

        /// <summary>
        /// Clone an instance of the resin color.
        /// </summary>
        /// <param name="red">The red value of the color. Default is 0.</param>
        /// <param name="green">The green value of the color. Default is 0.</param>
        /// <param name="blue">The blue value of the color. Default is 0.</param>
        /// <param name="alpha">The alpha value of the color. Default is 255.</param>
        /// <param name="shore">The shore value of the color. Default is 255.</param>
        /// <returns></returns>
        public RGBAColor Clone(byte? red = null, byte? green = null, byte? blue = null, byte? alpha = null, byte? shore = null)
        {
            RGBAColor clone = new RGBAColor();
            // A null argument keeps this instance's value, so Clone(alpha: 128) copies the colour
            // and changes only the alpha.
            clone.UpdateValues(red ?? Red, green ?? Green, blue ?? Blue, alpha ?? Alpha, shore ?? Shore);
            return clone;
        }

        /// <summary>
        /// Created an instance of the resin color.
        /// </summary>
        /// <param name="red">The red value of the color. Default is 0.</param>
        /// <param name="green">The green value of the color. Default is 0.</param>
        /// <param name="blue">The blue value of the color. Default is 0.</param>
        /// <param name="alpha">The alpha value of the color. Default is 255.</param>
        /// <param name="shore">The shore value of the color. Default is 255.</param>
        /// <returns></returns>
        public static RGBAColor Create(byte? red = null, byte? green = null, byte? blue = null, byte? alpha = null, byte? shore = null)
        {
            RGBAColor color = new RGBAColor();
            // Missing channels take the defaults, not values from another colour; for example,
            // Create(red: 255) gives (255,0,0,255,255).
            color.UpdateValues(red ?? 0, green ?? 0, blue ?? 0, alpha ?? DefaultAlpha, shore ?? DefaultShore);
            return color;
        }

        /// <summary>
        /// Created an instance of the resin color.
        /// </summary>
        /// <param name="rgbaValues">List of the values of the RGBAColor from 0 to 255 inclusive.</param>
        /// <returns></returns>
        public static RGBAColor Create(List<byte> rgbaValues)
        {
            RGBAColor color = new RGBAColor();
            // Four bytes mean RGBA with shore 255, and five bytes add shore. Fewer than four
            // throws ArgumentOutOfRangeException, and bytes after the fifth are ignored.
            byte shore = rgbaValues.Count == 5 ? rgbaValues[4] : DefaultShore;
            color.UpdateValues(red: rgbaValues[0], green: rgbaValues[1], blue: rgbaValues[2], alpha: rgbaValues[3], shore: shore);
            return color;
        }
        #endregion // End of public methods

        #endregion // End of utils
    }
	#endregion
}
