/*
 * Printer models keyed by fixed explicit numbers that skip some integers, e.g. 1 to 4 and 9 have
 * no name, so a cast from an arbitrary int can yield an unnamed value; Enum.IsDefined tells them
 * apart.
 */
using ProtoBuf;

namespace Telnedex.Model {
    [ProtoContract]
    public enum PrinterType {
        /// <summary>
        /// Being 0, bst1230 is also default(PrinterType); no separate unknown member exists.
        /// </summary>
        bst1230 = 0,
        dimension = 5,
        dorado1 = 6,
        dorado2 = 7,
        dorado3 = 8,
        hana = 10,
        kahuku = 11,
        kaila = 12,
        kapaa = 13,
        kona = 14,
        lanai = 15,
        lffs = 16,
        mc360 = 18,
        mc360l = 19,
        mercury = 20,
        molokai = 21,
        oahu = 22,
        paia = 23,
        schooner = 25,
        sst1230 = 28,
        vt2l = 30,
        vt2s = 31,
        waikiki = 32,
        f900 = 35,
        kula = 36,
        dorado4 = 37,
        dorado5 = 38,
        dorado6 = 39,
        tarpon1 = 40,
        dorado7 = 41,
        dorado8 = 42,
        dorado9 = 43
    } /* enum Telnedex.Model.PrinterType */

} /* namespace Telnedex.Model */
