using Peldenor.Types.Interfaces;

namespace Peldenor.Types.Parameter {
   /// <summary>
   /// Interface defines required behaviors for a parameter value.
   /// 
   /// Parameter values may be updating in generic code.
   /// You can think about this class as a little transactional system.  
   /// </summary>
   public interface IParameterDefValue<D> {
      /// <summary>
      /// Path identifies the same parameter as Def.Path.
      /// </summary>
      string Path { get; }
      /// <summary>
      /// Update and Apply act as the two steps of the small transaction described above: Update
      /// moves a value between the container and the source, and Apply writes a variable value into
      /// the target.
      /// </summary>
      void Update(IContainer container, D source);
      IParameterDef Def { get; }
      void Apply(D d, Telnedex.Model.VarValue val);
   }

   /// <summary>
   /// IParameterDef describes metadata for a parameter and holds no value of its own.
   /// </summary>
   public interface IParameterDef {
      string Path {get;}

      // Metadata
      ITypesInfo Info { get; }

      ParameterGroup ParameterGroup { get; }
      Editability UseCase { get; }

      string GroupId {get;}
      string Label { get; }
      bool IsRequired { get; }
      bool IsGenderSpecific {get;}
   }

   /// <summary>
   /// The values are powers of two, which leaves room to combine groups as bit flags, although the
   /// enum does not carry the Flags attribute.
   /// </summary>
   public enum ParameterGroup {
      Slice = 1,
      Support = 2,
      Toolpath = 4,
      Cmb = 8,

      // The names the parameter catalogues use, same values.
      Process = Slice,
      Sintering = Support,
      Toolpaths = Toolpath,
      PrintAttributes = Cmb,
   }

   /// <summary>
   /// The enum has no zero member, so default(ParameterCategory) does not match a named category.
   /// </summary>
   public enum ParameterCategory {
      Derived = 1,
   }
}
