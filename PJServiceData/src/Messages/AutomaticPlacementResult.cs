using System.Collections.Generic;
using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    /// <summary>
    /// Result of automatic placement: the placed items together with validity and coverage figures.
    /// </summary>
    public class AutomaticPlacementResult
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPlacementResult" /> class.
        /// </summary>
        public AutomaticPlacementResult()
            : this(string.Empty, new List<TrayItem>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPlacementResult" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="items">The items.</param>
        public AutomaticPlacementResult(string id, IEnumerable<TrayItem> items)
            : this(id, items, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPlacementResult" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="items">The items.</param>
        /// <param name="hasModelErrors">if set to <c>false</c> [has model errors].</param>
        public AutomaticPlacementResult(string id, IEnumerable<TrayItem> items, bool hasModelErrors)
            : this(id, items, hasModelErrors, true, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPlacementResult" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="items">The items.</param>
        /// <param name="hasModelErrors">if set to <c>false</c> [has model errors].</param>
        public AutomaticPlacementResult(string id, IEnumerable<TrayItem> items, bool hasModelErrors, bool isTrayValid, float deadZoneSpan, double coveredAreaRatio)
        {
            // The tray node is built from the id and items; the two values are not kept as
            // separate properties.
            TrayNode = new TrayNodeResult(id, items);
            HasModelErrors = hasModelErrors;
            IsTrayValid = isTrayValid;
            DeadZoneSpan = deadZoneSpan;
            CoveredAreaRatio = coveredAreaRatio;
        }
        #endregion

        #region Properties
        public TrayNodeResult TrayNode { get; set; }
        public bool HasModelErrors { get; set; }
        public bool IsTrayValid { get; set; }
        public float DeadZoneSpan { get; set; }
        public double CoveredAreaRatio { get; set; }
        #endregion
    }
}
