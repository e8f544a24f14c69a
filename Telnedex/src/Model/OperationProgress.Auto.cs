/*
 * Reports the progress of a job operation as a protobuf-net message: which operation, a label,
 * three completion figures and a free-text message. Each member keeps a nullable backing field, so
 * a value explicitly set to zero or "" is still written, while a member never set is left out.
 * Getters return 0, the enum's zero value or "" for absent members. Fields not declared here are
 * kept in the extension object across a read and a write.
 */
namespace Telnedex.Model
{
	[global::ProtoBuf.ProtoContractAttribute()]
	public class OperationProgress : global::ProtoBuf.IExtensible
	{
		private global::ProtoBuf.IExtension __pbn__extensionData;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			=> global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

		private Telnedex.Model.JobOperations? __pbn__operation;
		/// <summary>
		/// Written as a varint with key (1&lt;&lt;3)|0 = 8. When absent, the getter returns
		/// default(JobOperations), the value whose underlying integer is 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"operation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(Telnedex.Model.JobOperations.UNKNOWN)]
		public Telnedex.Model.JobOperations operation
		{
			get { return __pbn__operation ?? default(Telnedex.Model.JobOperations); }
			set { __pbn__operation = value; }
		}
		public bool ShouldSerializeoperation() => __pbn__operation != null;
		public void Resetoperation() => __pbn__operation = null;

		private string __pbn__operationLabel;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"operationLabel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string operationLabel
		{
			get { return __pbn__operationLabel ?? ""; }
			set { __pbn__operationLabel = value; }
		}
		public bool ShouldSerializeoperationLabel() => __pbn__operationLabel != null;
		public void ResetoperationLabel() => __pbn__operationLabel = null;

		private double? __pbn__operationPctCompl;
		/// <summary>
		/// Fixed 64-bit double at field 3. The setter checks no range, so negative values or NaN
		/// are accepted and count as present.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"operationPctCompl")]
		public double operationPctCompl
		{
			get { return __pbn__operationPctCompl ?? default(double); }
			set { __pbn__operationPctCompl = value; }
		}
		public bool ShouldSerializeoperationPctCompl() => __pbn__operationPctCompl != null;
		public void ResetoperationPctCompl() => __pbn__operationPctCompl = null;

		private double? __pbn__jobPctCompl;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"jobPctCompl")]
		public double jobPctCompl
		{
			get { return __pbn__jobPctCompl ?? default(double); }
			set { __pbn__jobPctCompl = value; }
		}
		public bool ShouldSerializejobPctCompl() => __pbn__jobPctCompl != null;
		public void ResetjobPctCompl() => __pbn__jobPctCompl = null;

		private double? __pbn__totalPctCompl;
		/// <summary>
		/// The three completion figures are independent fields. Setting operationPctCompl or
		/// jobPctCompl never recomputes totalPctCompl.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"totalPctCompl")]
		public double totalPctCompl
		{
			get { return __pbn__totalPctCompl ?? default(double); }
			set { __pbn__totalPctCompl = value; }
		}
		public bool ShouldSerializetotalPctCompl() => __pbn__totalPctCompl != null;
		public void ResettotalPctCompl() => __pbn__totalPctCompl = null;

		private string __pbn__message;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"message", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string message
		{
			get { return __pbn__message ?? ""; }
			set { __pbn__message = value; }
		}
		/// <summary>
		/// An explicitly assigned "" is still written as an empty string, while null clears the
		/// field so it is omitted.
		/// </summary>
		public bool ShouldSerializemessage() => __pbn__message != null;
		public void Resetmessage() => __pbn__message = null;
	}
}
