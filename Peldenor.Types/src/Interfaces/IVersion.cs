using System;

namespace Peldenor.Types.Interfaces {
   /// <summary>
   /// The attribute binds this interface to the Version class by name. Major and Minor describe the
   /// system that wrote the options file, not the running application.
   /// </summary>
   [PeldenorInterface(nameof(Version))]
   public interface IVersion : IParameterClass {
      /// <summary>
      /// Get the major version of the osystem that spawned this options file.
      /// 
      /// We don't use this very often and have quite general instructions on upgrading whenever we
      /// start a new OC.  We have had yearly OC cycles that seemed to align well with Major application versioning.
      /// </summary>
      int Major {get;}

      /// <summary>
      /// Get the minor version of the osystem that spawned this options file.
      /// </summary>
      /// 
      /// We don't use this anymore.  But it's a relic of the past.  We use this in 
      /// all of our CAP options files, but we don't really use it internally.
      int Minor {get;}
   }
}
