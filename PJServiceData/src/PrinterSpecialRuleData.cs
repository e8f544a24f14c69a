/*
 * Holds a printer special rule as a name, a rule type and a value kept as a string; the default is
 * an unnamed DoubleHead rule with an empty value.
 */
using Common.Data.Enums;

namespace PJService.Data
{
    public class PrinterSpecialRuleData
    {
        public PrinterSpecialRuleData() : this(string.Empty, ePrinterSpecialRule.DoubleHead, string.Empty) { }

        public PrinterSpecialRuleData(string ruleName, ePrinterSpecialRule ruleType, string ruleValue)
        {
            Name = ruleName;
            Type = ruleType;
            RuleValue = ruleValue;
        }

        public ePrinterSpecialRule Type { get; set; }

        public string RuleValue { get; set; }

        public string Name { get; set; }
    }
}
