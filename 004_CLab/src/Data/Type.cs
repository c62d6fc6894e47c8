namespace CLab.Data
{
    /// <summary>
    /// Base of the declared types, TypeEnum and TypeRange.
    /// </summary>
    public abstract class Type
    {
        private string typeName;

        public Type(string typeName)
        {
            this.typeName = typeName;
        }

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }
    }
}
