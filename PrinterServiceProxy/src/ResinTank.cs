namespace PrinterServiceProxy.SvcPrinter {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResinTank", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
    [System.SerializableAttribute()]
    public partial class ResinTank : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private PrinterServiceProxy.SvcPrinter.RGBAColor ColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DisplayNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsInPlaceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsRunningOutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MaxQuantityInGramsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte OrderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QuantityInGramsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RunningOutInMinutesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private PrinterServiceProxy.SvcPrinter.eTankType TypeField;
        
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
        public PrinterServiceProxy.SvcPrinter.RGBAColor Color {
            get {
                return this.ColorField;
            }
            set {
                if ((object.ReferenceEquals(this.ColorField, value) != true)) {
                    this.ColorField = value;
                    this.RaisePropertyChanged("Color");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true)) {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsInPlace {
            get {
                return this.IsInPlaceField;
            }
            set {
                if ((this.IsInPlaceField.Equals(value) != true)) {
                    this.IsInPlaceField = value;
                    this.RaisePropertyChanged("IsInPlace");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRunningOut {
            get {
                return this.IsRunningOutField;
            }
            set {
                if ((this.IsRunningOutField.Equals(value) != true)) {
                    this.IsRunningOutField = value;
                    this.RaisePropertyChanged("IsRunningOut");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxQuantityInGrams {
            get {
                return this.MaxQuantityInGramsField;
            }
            set {
                if ((this.MaxQuantityInGramsField.Equals(value) != true)) {
                    this.MaxQuantityInGramsField = value;
                    this.RaisePropertyChanged("MaxQuantityInGrams");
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
        public byte Order {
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
        public int QuantityInGrams {
            get {
                return this.QuantityInGramsField;
            }
            set {
                if ((this.QuantityInGramsField.Equals(value) != true)) {
                    this.QuantityInGramsField = value;
                    this.RaisePropertyChanged("QuantityInGrams");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double RunningOutInMinutes {
            get {
                return this.RunningOutInMinutesField;
            }
            set {
                if ((this.RunningOutInMinutesField.Equals(value) != true)) {
                    this.RunningOutInMinutesField = value;
                    this.RaisePropertyChanged("RunningOutInMinutes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PrinterServiceProxy.SvcPrinter.eTankType Type {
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
}
