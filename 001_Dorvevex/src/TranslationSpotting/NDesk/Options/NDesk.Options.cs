/*
 * Holds two helper types for command-line option parsing. OptionContext carries the state of the
 * option being parsed right now: the option object, the name it was written with, its index, the
 * owning OptionSet, and a value collection bound to this context. OptionException reports a bad
 * option and keeps that option's name, and carries the name through runtime serialization.
 */
namespace Dorvevex.TranslationSpotting.NDesk.Options {

    using System;
	using System.Runtime.Serialization;

    public class OptionContext {
        private Option option;
        private string name;
        private int index;
        private OptionSet set;
        private OptionValueCollection c;

        public OptionContext (OptionSet set)
        {
            this.set    = set;
            // The value collection is built once per context and handed this context, so it lives
            // exactly as long as the context does.
            this.c      = new OptionValueCollection (this);
        }

        public Option Option {
            get {return option;}
            set {option = value;}
        }

        public string OptionName  {
            get {return name;}
            set {name = value;}
        }

        public int OptionIndex {
            get {return index;}
            set {index = value;}
        }
		
        public OptionSet OptionSet {
            get {return set;}
        }

        public OptionValueCollection OptionValues {
            get {return this.c;}
        }
    }

    [Serializable]
    public class OptionException : Exception {
        private string option;

        public OptionException () 
        {
        }

        /// <summary>
        /// The message goes to the base Exception, while optionName is kept separately and exposed
        /// through OptionName.
        /// </summary>
        public OptionException (string message, string optionName)
            : base (message)
        {
            this.option = optionName;
        }

        public OptionException (string message, string optionName, Exception innerException)
            : base (message, innerException)
        {
            this.option = optionName;
        }

        protected OptionException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
            // Reads the key that GetObjectData writes below, so both string literals must stay
            // identical or the name is lost on deserialization.
            this.option = info.GetString ("OptionName");
        }

        public string OptionName {
            get {return this.option;}
        }

		/// <summary>
		/// LinkDemand makes the immediate caller hold the SerializationFormatter permission before
		/// it can serialize this exception.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData (info, context);
            info.AddValue ("OptionName", option);
        }
    }

}
