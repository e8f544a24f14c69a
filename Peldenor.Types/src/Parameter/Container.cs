/*
 * Declares contracts for assigning parameter values from strings and for keyed string storage.
 */
namespace Peldenor.Types.Parameter {
   public interface IContainer {
      void SetValue(IParameterDef def, string val);
   }

   public interface PropertiesSource {
      string Get(string key);
      void Set(string key, string value);
   }
}
