namespace PrinterServiceProxy.SvcPrinter {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RGBAColor", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers")]
    [System.SerializableAttribute()]
    public partial class RGBAColor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte AlphaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte BlueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte GreenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte RedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte ShoreField;
        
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
        public byte Alpha {
            get {
                return this.AlphaField;
            }
            set {
                if ((this.AlphaField.Equals(value) != true)) {
                    this.AlphaField = value;
                    this.RaisePropertyChanged("Alpha");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte Blue {
            get {
                return this.BlueField;
            }
            set {
                if ((this.BlueField.Equals(value) != true)) {
                    this.BlueField = value;
                    this.RaisePropertyChanged("Blue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte Green {
            get {
                return this.GreenField;
            }
            set {
                if ((this.GreenField.Equals(value) != true)) {
                    this.GreenField = value;
                    this.RaisePropertyChanged("Green");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte Red {
            get {
                return this.RedField;
            }
            set {
                if ((this.RedField.Equals(value) != true)) {
                    this.RedField = value;
                    this.RaisePropertyChanged("Red");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte Shore {
            get {
                return this.ShoreField;
            }
            set {
                if ((this.ShoreField.Equals(value) != true)) {
                    this.ShoreField = value;
                    this.RaisePropertyChanged("Shore");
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
