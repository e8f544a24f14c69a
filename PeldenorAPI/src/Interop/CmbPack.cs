using Telnedex.Model;

namespace PeldenorAPI.Interop
{
    /// <summary>
    /// Container used to store multiple CMBs that are placed at specific offsets and rotations...which also determine their merging order.
    /// </summary>
    public class CmbPack : NativeResource
    {
        public CmbPack() : base(PeldenorInterop.deletePack)
        {
            // The native pack is created only after the base constructor has stored deletePack, so
            // Dispose and the finalizer can release it.
            _resource = PeldenorInterop.createPack();
        }

        /// <summary>
        /// Add the CMB at the given cmb path with the offsets and rotations.
        /// </summary>
        public void AddPlacementInfo(string cmbName, double offsetX, double offsetY, double rotationInZ, double deltaX, double deltaY)
        {
            // Throws if the pack was already disposed, before the handle is passed to native code.
            Check();
            PeldenorInterop.addPlacementInfo(Resource, cmbName, offsetX, offsetY, rotationInZ, deltaX, deltaY);
        }
    }

    /// <summary>
    /// Container used to validate that the given placements are valid on the machine.
    /// </summary>
    public class CmbValidationOperation : NativeResource
    {
        public CmbValidationOperation(PeldenorApplication app, CmbPack pack, double envX, double envY, double partGutter) : base(PeldenorInterop.deleteValidationOperation)
        {
            // Resource on app and pack throws if either was already disposed; the pack handle is
            // read here, so the pack must outlive this operation.
            _resource = PeldenorInterop.createValidationOperation(app.App, pack.Resource, envX, envY, partGutter );
        }
    }
}
