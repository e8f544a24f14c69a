namespace PrinterServiceProxy.SvcPrinter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(TrayNode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eTrayFlags))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eTankType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eNodeType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eResinType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eScaleValues))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eErrorCode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eUploadFileError))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ePrinterStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eTrayState))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ServerError))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RGBAColor))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<ServerError>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<RaygunError>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaygunError))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, uint>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<float>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<ResinTank>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResinTank))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmbeddedParameters))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DeadZoneParams))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ThreeDimensionsPlatterSize))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicenseInfoClass))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.PrinterHistoryParametersSet>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.PrinterHistoryParametersSet))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.HistoryPrintJobMaterialBatchData>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.HistoryPrintJobMaterialBatchData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.HistoryPrintJobModel>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.HistoryPrintJobModel))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.HistoryPrintJobResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.HistoryPrintJobResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinetrPropertiesClass))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BaseResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<DigitalMaterialResinCombination>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DigitalMaterialResinCombination))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<DigitalMaterialResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DigitalMaterialResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActualRGBAResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RGBAResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<MaterialResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MaterialResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<RGBAResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<ShoreALevel>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ShoreALevel))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<SupportResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SupportResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<JobDescriptorExtern>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(JobDescriptorExtern))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(JobStatusExtern))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(JobSnapshotStream))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<MaterialConsumption>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MaterialConsumption))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Tuple<string, float, string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Tuple<string, float, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Tuple<long, eTrayState, string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Tuple<long, eTrayState, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Exception))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, RGBAColor>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.KeyValuePair<string, RGBAColor>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.KeyValuePair<string, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<CustomValuesTable>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomValuesTable))]
    [System.Runtime.Serialization.DataContractAttribute(Name="BaseNode", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Nodes")]
    public class BaseNode : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private object ChildrenField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string FileNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string IdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int OrderField;
        
        [System.Runtime.Serialization.OptionalField()]
        private eNodeType TypeField;
        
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
        public object Children {
            get {
                return this.ChildrenField;
            }
            set {
                if ((object.ReferenceEquals(this.ChildrenField, value) != true)) {
                    this.ChildrenField = value;
                    this.RaisePropertyChanged("Children");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FileNameField, value) != true)) {
                    this.FileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                if ((object.ReferenceEquals(this.IdField, value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Order {
            get {
                return this.OrderField;
            }
            set {
                if ((this.OrderField.Equals(value) != true)) {
                    this.OrderField = value;
                    this.RaisePropertyChanged("Order");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eNodeType Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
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
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eTrayFlags))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eTankType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eNodeType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eResinType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eScaleValues))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eErrorCode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eUploadFileError))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ePrinterStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(eTrayState))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ServerError))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RGBAColor))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<ServerError>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<RaygunError>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaygunError))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, uint>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<float>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<ResinTank>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResinTank))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmbeddedParameters))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DeadZoneParams))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ThreeDimensionsPlatterSize))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicenseInfoClass))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.PrinterHistoryParametersSet>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.PrinterHistoryParametersSet))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.HistoryPrintJobMaterialBatchData>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.HistoryPrintJobMaterialBatchData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.HistoryPrintJobModel>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.HistoryPrintJobModel))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<PrinterHistoryParameters.HistoryPrintJobResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinterHistoryParameters.HistoryPrintJobResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrinetrPropertiesClass))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BaseNode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BaseResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<DigitalMaterialResinCombination>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DigitalMaterialResinCombination))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<DigitalMaterialResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DigitalMaterialResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActualRGBAResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RGBAResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<MaterialResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MaterialResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<RGBAResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<ShoreALevel>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ShoreALevel))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<SupportResin>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SupportResin))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<JobDescriptorExtern>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(JobDescriptorExtern))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(JobStatusExtern))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(JobSnapshotStream))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<MaterialConsumption>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MaterialConsumption))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Tuple<string, float, string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Tuple<string, float, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Tuple<long, eTrayState, string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Tuple<long, eTrayState, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Exception))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, RGBAColor>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.KeyValuePair<string, RGBAColor>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.KeyValuePair<string, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.List<CustomValuesTable>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomValuesTable))]
    [System.Runtime.Serialization.DataContractAttribute(Name="TrayNode", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Nodes")]
    public class TrayNode : BaseNode {
        
        [System.Runtime.Serialization.OptionalField()]
        private string ColorPickerTransformationUniqueIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private BaseResin DefaultResinField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<DigitalMaterialResinCombination> DigitalResinsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string FileIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private object FlatChildrenField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool IsColorPickerEnabledField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool IsTraySupportOpacityField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool IsTraySupportShoreField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int MachineTypeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int PrintModeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<RGBAResin> RGBAResinsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<MaterialResin> ResinsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private eScaleValues ScaleValuesField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<ShoreALevel> ShoreALevelsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string StlPathField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<SupportResin> SupportsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string TransparencyTransformationUniqueIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private double XField;
        
        [System.Runtime.Serialization.OptionalField()]
        private double YField;
        
        [System.Runtime.Serialization.OptionalField()]
        private double ZField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ColorPickerTransformationUniqueId {
            get {
                return this.ColorPickerTransformationUniqueIdField;
            }
            set {
                if ((object.ReferenceEquals(this.ColorPickerTransformationUniqueIdField, value) != true)) {
                    this.ColorPickerTransformationUniqueIdField = value;
                    this.RaisePropertyChanged("ColorPickerTransformationUniqueId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BaseResin DefaultResin {
            get {
                return this.DefaultResinField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultResinField, value) != true)) {
                    this.DefaultResinField = value;
                    this.RaisePropertyChanged("DefaultResin");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DigitalMaterialResinCombination> DigitalResins {
            get {
                return this.DigitalResinsField;
            }
            set {
                if ((object.ReferenceEquals(this.DigitalResinsField, value) != true)) {
                    this.DigitalResinsField = value;
                    this.RaisePropertyChanged("DigitalResins");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileId {
            get {
                return this.FileIdField;
            }
            set {
                if ((object.ReferenceEquals(this.FileIdField, value) != true)) {
                    this.FileIdField = value;
                    this.RaisePropertyChanged("FileId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object FlatChildren {
            get {
                return this.FlatChildrenField;
            }
            set {
                if ((object.ReferenceEquals(this.FlatChildrenField, value) != true)) {
                    this.FlatChildrenField = value;
                    this.RaisePropertyChanged("FlatChildren");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsColorPickerEnabled {
            get {
                return this.IsColorPickerEnabledField;
            }
            set {
                if ((this.IsColorPickerEnabledField.Equals(value) != true)) {
                    this.IsColorPickerEnabledField = value;
                    this.RaisePropertyChanged("IsColorPickerEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTraySupportOpacity {
            get {
                return this.IsTraySupportOpacityField;
            }
            set {
                if ((this.IsTraySupportOpacityField.Equals(value) != true)) {
                    this.IsTraySupportOpacityField = value;
                    this.RaisePropertyChanged("IsTraySupportOpacity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTraySupportShore {
            get {
                return this.IsTraySupportShoreField;
            }
            set {
                if ((this.IsTraySupportShoreField.Equals(value) != true)) {
                    this.IsTraySupportShoreField = value;
                    this.RaisePropertyChanged("IsTraySupportShore");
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
        public int PrintMode {
            get {
                return this.PrintModeField;
            }
            set {
                if ((this.PrintModeField.Equals(value) != true)) {
                    this.PrintModeField = value;
                    this.RaisePropertyChanged("PrintMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<RGBAResin> RGBAResins {
            get {
                return this.RGBAResinsField;
            }
            set {
                if ((object.ReferenceEquals(this.RGBAResinsField, value) != true)) {
                    this.RGBAResinsField = value;
                    this.RaisePropertyChanged("RGBAResins");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<MaterialResin> Resins {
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
        public eScaleValues ScaleValues {
            get {
                return this.ScaleValuesField;
            }
            set {
                if ((this.ScaleValuesField.Equals(value) != true)) {
                    this.ScaleValuesField = value;
                    this.RaisePropertyChanged("ScaleValues");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<ShoreALevel> ShoreALevels {
            get {
                return this.ShoreALevelsField;
            }
            set {
                if ((object.ReferenceEquals(this.ShoreALevelsField, value) != true)) {
                    this.ShoreALevelsField = value;
                    this.RaisePropertyChanged("ShoreALevels");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StlPath {
            get {
                return this.StlPathField;
            }
            set {
                if ((object.ReferenceEquals(this.StlPathField, value) != true)) {
                    this.StlPathField = value;
                    this.RaisePropertyChanged("StlPath");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<SupportResin> Supports {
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
        public string TransparencyTransformationUniqueId {
            get {
                return this.TransparencyTransformationUniqueIdField;
            }
            set {
                if ((object.ReferenceEquals(this.TransparencyTransformationUniqueIdField, value) != true)) {
                    this.TransparencyTransformationUniqueIdField = value;
                    this.RaisePropertyChanged("TransparencyTransformationUniqueId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double X {
            get {
                return this.XField;
            }
            set {
                if ((this.XField.Equals(value) != true)) {
                    this.XField = value;
                    this.RaisePropertyChanged("X");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Y {
            get {
                return this.YField;
            }
            set {
                if ((this.YField.Equals(value) != true)) {
                    this.YField = value;
                    this.RaisePropertyChanged("Y");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Z {
            get {
                return this.ZField;
            }
            set {
                if ((this.ZField.Equals(value) != true)) {
                    this.ZField = value;
                    this.RaisePropertyChanged("Z");
                }
            }
        }
    }
}

namespace PrinterServiceProxy.SvcPrinter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaygunError))]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerError", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers")]
    public class ServerError : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string ErrorIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string ErrorStrField;
        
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
        public string ErrorId {
            get {
                return this.ErrorIdField;
            }
            set {
                if ((object.ReferenceEquals(this.ErrorIdField, value) != true)) {
                    this.ErrorIdField = value;
                    this.RaisePropertyChanged("ErrorId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorStr {
            get {
                return this.ErrorStrField;
            }
            set {
                if ((object.ReferenceEquals(this.ErrorStrField, value) != true)) {
                    this.ErrorStrField = value;
                    this.RaisePropertyChanged("ErrorStr");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="RaygunError", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers")]
    public class RaygunError : ServerError {
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Exception InnerExceptionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Exception InnerException {
            get {
                return this.InnerExceptionField;
            }
            set {
                if ((object.ReferenceEquals(this.InnerExceptionField, value) != true)) {
                    this.InnerExceptionField = value;
                    this.RaisePropertyChanged("InnerException");
                }
            }
        }
    }
}
