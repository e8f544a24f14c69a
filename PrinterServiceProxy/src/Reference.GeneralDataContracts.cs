namespace PrinterServiceProxy.SvcPrinter {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EmbeddedParameters", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
    public partial class EmbeddedParameters : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<float> AverageLayerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private PrinterServiceProxy.SvcPrinter.DeadZoneParams DeadZoneParamsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmbeddedIpAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ExtraPurgePeriodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FireAllPeriodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float Head_dpiField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IEnableModesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LongPurgePeriodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MaxScatterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ModelResolutionXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ModelResolutionYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumScatterNozzlesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte PlatformTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrinterHaspSerialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> ResinsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ShortPurgePeriodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<float> Speed_xField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> SupportsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private PrinterServiceProxy.SvcPrinter.ThreeDimensionsPlatterSize TrayDimensionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TrayFrontOffsetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TrayRearOffsetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TrayYSizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool WcfIsValidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int YInterlaceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte YScanModeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<float> AverageLayer {
            get {
                return this.AverageLayerField;
            }
            set {
                if ((object.ReferenceEquals(this.AverageLayerField, value) != true)) {
                    this.AverageLayerField = value;
                    this.RaisePropertyChanged("AverageLayer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PrinterServiceProxy.SvcPrinter.DeadZoneParams DeadZoneParams {
            get {
                return this.DeadZoneParamsField;
            }
            set {
                if ((object.ReferenceEquals(this.DeadZoneParamsField, value) != true)) {
                    this.DeadZoneParamsField = value;
                    this.RaisePropertyChanged("DeadZoneParams");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmbeddedIpAddress {
            get {
                return this.EmbeddedIpAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.EmbeddedIpAddressField, value) != true)) {
                    this.EmbeddedIpAddressField = value;
                    this.RaisePropertyChanged("EmbeddedIpAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExtraPurgePeriod {
            get {
                return this.ExtraPurgePeriodField;
            }
            set {
                if ((this.ExtraPurgePeriodField.Equals(value) != true)) {
                    this.ExtraPurgePeriodField = value;
                    this.RaisePropertyChanged("ExtraPurgePeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FireAllPeriod {
            get {
                return this.FireAllPeriodField;
            }
            set {
                if ((this.FireAllPeriodField.Equals(value) != true)) {
                    this.FireAllPeriodField = value;
                    this.RaisePropertyChanged("FireAllPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Head_dpi {
            get {
                return this.Head_dpiField;
            }
            set {
                if ((this.Head_dpiField.Equals(value) != true)) {
                    this.Head_dpiField = value;
                    this.RaisePropertyChanged("Head_dpi");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IEnableModes {
            get {
                return this.IEnableModesField;
            }
            set {
                if ((this.IEnableModesField.Equals(value) != true)) {
                    this.IEnableModesField = value;
                    this.RaisePropertyChanged("IEnableModes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LongPurgePeriod {
            get {
                return this.LongPurgePeriodField;
            }
            set {
                if ((this.LongPurgePeriodField.Equals(value) != true)) {
                    this.LongPurgePeriodField = value;
                    this.RaisePropertyChanged("LongPurgePeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MachineType {
            get {
                return this.MachineTypeField;
            }
            set {
                if ((this.MachineTypeField.Equals(value) != true)) {
                    this.MachineTypeField = value;
                    this.RaisePropertyChanged("MachineType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxScatter {
            get {
                return this.MaxScatterField;
            }
            set {
                if ((this.MaxScatterField.Equals(value) != true)) {
                    this.MaxScatterField = value;
                    this.RaisePropertyChanged("MaxScatter");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ModelResolutionX {
            get {
                return this.ModelResolutionXField;
            }
            set {
                if ((this.ModelResolutionXField.Equals(value) != true)) {
                    this.ModelResolutionXField = value;
                    this.RaisePropertyChanged("ModelResolutionX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ModelResolutionY {
            get {
                return this.ModelResolutionYField;
            }
            set {
                if ((this.ModelResolutionYField.Equals(value) != true)) {
                    this.ModelResolutionYField = value;
                    this.RaisePropertyChanged("ModelResolutionY");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumScatterNozzles {
            get {
                return this.NumScatterNozzlesField;
            }
            set {
                if ((this.NumScatterNozzlesField.Equals(value) != true)) {
                    this.NumScatterNozzlesField = value;
                    this.RaisePropertyChanged("NumScatterNozzles");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte PlatformType {
            get {
                return this.PlatformTypeField;
            }
            set {
                if ((this.PlatformTypeField.Equals(value) != true)) {
                    this.PlatformTypeField = value;
                    this.RaisePropertyChanged("PlatformType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrinterHaspSerial {
            get {
                return this.PrinterHaspSerialField;
            }
            set {
                if ((object.ReferenceEquals(this.PrinterHaspSerialField, value) != true)) {
                    this.PrinterHaspSerialField = value;
                    this.RaisePropertyChanged("PrinterHaspSerial");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> Resins {
            get {
                return this.ResinsField;
            }
            set {
                if ((object.ReferenceEquals(this.ResinsField, value) != true)) {
                    this.ResinsField = value;
                    this.RaisePropertyChanged("Resins");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialCode {
            get {
                return this.SerialCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.SerialCodeField, value) != true)) {
                    this.SerialCodeField = value;
                    this.RaisePropertyChanged("SerialCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ShortPurgePeriod {
            get {
                return this.ShortPurgePeriodField;
            }
            set {
                if ((this.ShortPurgePeriodField.Equals(value) != true)) {
                    this.ShortPurgePeriodField = value;
                    this.RaisePropertyChanged("ShortPurgePeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<float> Speed_x {
            get {
                return this.Speed_xField;
            }
            set {
                if ((object.ReferenceEquals(this.Speed_xField, value) != true)) {
                    this.Speed_xField = value;
                    this.RaisePropertyChanged("Speed_x");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> Supports {
            get {
                return this.SupportsField;
            }
            set {
                if ((object.ReferenceEquals(this.SupportsField, value) != true)) {
                    this.SupportsField = value;
                    this.RaisePropertyChanged("Supports");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PrinterServiceProxy.SvcPrinter.ThreeDimensionsPlatterSize TrayDimensions {
            get {
                return this.TrayDimensionsField;
            }
            set {
                if ((object.ReferenceEquals(this.TrayDimensionsField, value) != true)) {
                    this.TrayDimensionsField = value;
                    this.RaisePropertyChanged("TrayDimensions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TrayFrontOffset {
            get {
                return this.TrayFrontOffsetField;
            }
            set {
                if ((this.TrayFrontOffsetField.Equals(value) != true)) {
                    this.TrayFrontOffsetField = value;
                    this.RaisePropertyChanged("TrayFrontOffset");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TrayRearOffset {
            get {
                return this.TrayRearOffsetField;
            }
            set {
                if ((this.TrayRearOffsetField.Equals(value) != true)) {
                    this.TrayRearOffsetField = value;
                    this.RaisePropertyChanged("TrayRearOffset");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TrayYSize {
            get {
                return this.TrayYSizeField;
            }
            set {
                if ((this.TrayYSizeField.Equals(value) != true)) {
                    this.TrayYSizeField = value;
                    this.RaisePropertyChanged("TrayYSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionField, value) != true)) {
                    this.VersionField = value;
                    this.RaisePropertyChanged("Version");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WcfIsValid {
            get {
                return this.WcfIsValidField;
            }
            set {
                if ((this.WcfIsValidField.Equals(value) != true)) {
                    this.WcfIsValidField = value;
                    this.RaisePropertyChanged("WcfIsValid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int YInterlace {
            get {
                return this.YInterlaceField;
            }
            set {
                if ((this.YInterlaceField.Equals(value) != true)) {
                    this.YInterlaceField = value;
                    this.RaisePropertyChanged("YInterlace");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte YScanMode {
            get {
                return this.YScanModeField;
            }
            set {
                if ((this.YScanModeField.Equals(value) != true)) {
                    this.YScanModeField = value;
                    this.RaisePropertyChanged("YScanMode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeadZoneParams", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
    public partial class DeadZoneParams : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float commDelayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<float> interceptCoefField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float printHeadAngleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<float> slopeCoefField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float commDelay {
            get {
                return this.commDelayField;
            }
            set {
                if ((this.commDelayField.Equals(value) != true)) {
                    this.commDelayField = value;
                    this.RaisePropertyChanged("commDelay");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<float> interceptCoef {
            get {
                return this.interceptCoefField;
            }
            set {
                if ((object.ReferenceEquals(this.interceptCoefField, value) != true)) {
                    this.interceptCoefField = value;
                    this.RaisePropertyChanged("interceptCoef");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float printHeadAngle {
            get {
                return this.printHeadAngleField;
            }
            set {
                if ((this.printHeadAngleField.Equals(value) != true)) {
                    this.printHeadAngleField = value;
                    this.RaisePropertyChanged("printHeadAngle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<float> slopeCoef {
            get {
                return this.slopeCoefField;
            }
            set {
                if ((object.ReferenceEquals(this.slopeCoefField, value) != true)) {
                    this.slopeCoefField = value;
                    this.RaisePropertyChanged("slopeCoef");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ThreeDimensionsPlatterSize", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
    public partial class ThreeDimensionsPlatterSize : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float xRminField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float yRmaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float zField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float xRmin {
            get {
                return this.xRminField;
            }
            set {
                if ((this.xRminField.Equals(value) != true)) {
                    this.xRminField = value;
                    this.RaisePropertyChanged("xRmin");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float yRmax {
            get {
                return this.yRmaxField;
            }
            set {
                if ((this.yRmaxField.Equals(value) != true)) {
                    this.yRmaxField = value;
                    this.RaisePropertyChanged("yRmax");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float z {
            get {
                return this.zField;
            }
            set {
                if ((this.zField.Equals(value) != true)) {
                    this.zField = value;
                    this.RaisePropertyChanged("z");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseInfoClass", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
    public partial class LicenseInfoClass : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApiVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<PrinterServiceProxy.SvcPrinter.MaterialResin> AvailableResinsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<PrinterServiceProxy.SvcPrinter.SupportResin> AvailableSupportsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmbeddedEnableModesField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApiVersion {
            get {
                return this.ApiVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.ApiVersionField, value) != true)) {
                    this.ApiVersionField = value;
                    this.RaisePropertyChanged("ApiVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<PrinterServiceProxy.SvcPrinter.MaterialResin> AvailableResins {
            get {
                return this.AvailableResinsField;
            }
            set {
                if ((object.ReferenceEquals(this.AvailableResinsField, value) != true)) {
                    this.AvailableResinsField = value;
                    this.RaisePropertyChanged("AvailableResins");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<PrinterServiceProxy.SvcPrinter.SupportResin> AvailableSupports {
            get {
                return this.AvailableSupportsField;
            }
            set {
                if ((object.ReferenceEquals(this.AvailableSupportsField, value) != true)) {
                    this.AvailableSupportsField = value;
                    this.RaisePropertyChanged("AvailableSupports");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EmbeddedEnableModes {
            get {
                return this.EmbeddedEnableModesField;
            }
            set {
                if ((this.EmbeddedEnableModesField.Equals(value) != true)) {
                    this.EmbeddedEnableModesField = value;
                    this.RaisePropertyChanged("EmbeddedEnableModes");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
