/*
 * Maps a route segment to an OperationInitiatorPlugin member by reflecting over the enum's fields
 * and their AssociatedRoute attributes.
 */
namespace ZaldeRio.Common
{
    using System;
    using System.Reflection;
    using System.Web;

    public static class RouteMapper
    {
        /// <summary>
        /// Checks fields in declaration order and returns the first whose attribute route or member
        /// name equals the input exactly; for example "valmemex" and "VALMEMEX" both give VALMEMEX,
        /// while "Valmemex" falls through to Unknown.
        /// </summary>
        public static OperationInitiatorPlugin GetOperationInitiatorPlugin(this string route)
        {
            foreach (var item in typeof(OperationInitiatorPlugin).GetFields())
            {
                var attribs = Attribute.GetCustomAttribute(item, typeof(AssociatedRouteAttribute)) as AssociatedRouteAttribute;

                if ((attribs != null && attribs.AssociatedRoute == route) || (item.Name == route))
                {
                    return (OperationInitiatorPlugin)item.GetValue(null);
                }
            }

            return OperationInitiatorPlugin.Unknown;
        }
    }

    /// <summary>
    /// Restricted to fields, which for an enum means its members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class AssociatedRouteAttribute : Attribute
    {
        public string AssociatedRoute { get; set; }

        public AssociatedRouteAttribute(string route)
        {
            this.AssociatedRoute = route;
        }
    }
}
