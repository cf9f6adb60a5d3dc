namespace VisualScripting
{
    /// <summary>
    /// What a node does; the code generators and runtime nodes switch on it.
    /// </summary>
    public enum NodeType
    {
        Constant,
        Event,
        ModEvent,
        Branch,
        IteratorFor,
        IteratorWhile,
        ArithmeticAdd,
        ArithmeticSubtract,
        ArithmeticMultiply,
        ArithmeticDivide,
        ArithmeticModulo,
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        LogicAnd,
        LogicOr,
        LogicNot,
        VariableGet,
        VariableSet,
        PropertyGet,
        PropertySet,
        StaticPropertyGet,
        StaticPropertySet,
        CustomFunction,
        FunctionInput,
        FunctionOutput,
        FunctionParameter,
        // Member and static method calls; only the node lists name these two.
        Function,
        StaticFunction
    }
}
