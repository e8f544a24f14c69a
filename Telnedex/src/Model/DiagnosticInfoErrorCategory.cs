/*
 * Error categories 0 through 10 for diagnostics, plus alias names that equal existing values;
 * aliases compare equal to their targets, so a switch can hold only one name per value.
 */
using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public enum DiagnosticInfoErrorCategory
    {
        ERROR_CATEGORY_NONE = 0,
        ERROR_CATEGORY_MODELER = 1,
        ERROR_CATEGORY_SLICE = 2,
        ERROR_CATEGORY_SUPPORT = 3,
        ERROR_CATEGORY_TOOLPATH = 4,
        ERROR_CATEGORY_CMB = 5,
        ERROR_CATEGORY_STABILIZER = 6,
        ERROR_CATEGORY_ANCHOR = 7,
        ERROR_CATEGORY_TOWER = 8,
        ERROR_CATEGORY_ESTIMATOR = 9,
        ERROR_CATEGORY_CMB_MERGE = 10,
        none = ERROR_CATEGORY_NONE,
        /// <summary>
        /// DIEC_MODELER, MACHINE_CONDITION_ERROR and materialymodeler all equal 1, so none of them
        /// can be told apart from ERROR_CATEGORY_MODELER.
        /// </summary>
        DIEC_MODELER = ERROR_CATEGORY_MODELER,
        MACHINE_CONDITION_ERROR = ERROR_CATEGORY_MODELER,
        materialymodeler = ERROR_CATEGORY_MODELER,
        cmb = ERROR_CATEGORY_CMB,
        tower = ERROR_CATEGORY_TOWER,
        decoration = ERROR_CATEGORY_CMB_MERGE
    } /* DiagnosticInfoErrorCategory */

} /* namespace Telnedex.Model */
