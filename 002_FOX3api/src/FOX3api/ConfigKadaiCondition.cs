/*
 * Describes one condition as two operands, each an enum plus a string parameter, an arithmetic
 * operator joining them, and a check type with a string value to test against. The class only
 * stores these seven parts under tags 1 to 7, and nothing in it evaluates them.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiCondition : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// checkType, conditionOperator, operand1 and operand2 are enums written as varints of
        /// their underlying integer values, so changing an enum member's number changes how stored
        /// conditions read back.
        /// </summary>
        private FOX3api.ConfigKadaiOperatorType _checkType;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"checkType", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKadaiOperatorType checkType
        {
            get { return this._checkType; }
            set { this._checkType = value; }
        }
        /// <summary>
        /// checkValue and both operand parameters are strings, so any number they hold is kept as
        /// text; a null one is omitted and reads back as null.
        /// </summary>
        private string _checkValue;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"checkValue", DataFormat=ProtoBuf.DataFormat.Default)]
        public string checkValue
        {
            get { return this._checkValue; }
            set { this._checkValue = value; }
        }
        private FOX3api.ConfigKadaiArithmeticOperator _conditionOperator;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"conditionOperator", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKadaiArithmeticOperator conditionOperator
        {
            get { return this._conditionOperator; }
            set { this._conditionOperator = value; }
        }
        /// <summary>
        /// Each operand sits next to its parameter in tag order: operand1 is at 4 with its
        /// parameter at 5, and operand2 is at 6 with its parameter at 7.
        /// </summary>
        private FOX3api.ConfigKadaiConditionOperand _operand1;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"operand1", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKadaiConditionOperand operand1
        {
            get { return this._operand1; }
            set { this._operand1 = value; }
        }
        private string _operand1Parameter;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"operand1Parameter", DataFormat=ProtoBuf.DataFormat.Default)]
        public string operand1Parameter
        {
            get { return this._operand1Parameter; }
            set { this._operand1Parameter = value; }
        }
        private FOX3api.ConfigKadaiConditionOperand _operand2;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"operand2", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKadaiConditionOperand operand2
        {
            get { return this._operand2; }
            set { this._operand2 = value; }
        }
        private string _operand2Parameter;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"operand2Parameter", DataFormat=ProtoBuf.DataFormat.Default)]
        public string operand2Parameter
        {
            get { return this._operand2Parameter; }
            set { this._operand2Parameter = value; }
        }
    }
}
