/*
 * Defines exception types for a C++ module that fails to load, plus a process-wide registry of
 * cleanup callbacks. ModuleLoadExceptionHandlerException pairs the primary failure, held as
 * InnerException, with a second exception raised while handling it, and carries both through
 * serialization and ToString. ModuleUninitializer is one shared Stack of EventHandlers. AddHandler
 * pushes callbacks, and when the AppDomain unloads or the process exits, the stored callbacks run
 * newest first under a shared static lock.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Threading;

    [Serializable]
    class Exception : global::System.Exception
    {
        protected Exception(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public Exception(String message, global::System.Exception innerException)
            : base(message, innerException)
        {
        }

        public Exception(String message)
            : base(message)
        {
        }
    }

    [Serializable]
    class ModuleLoadException : global::System.Exception
    {
        /// <summary>
        /// Message text for a second failure that followed the primary load failure; it ends with a
        /// newline.
        /// </summary>
        public const string Nested  = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ModuleLoadException(String message, global::System.Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(String message)
            : base(message)
        {
        }
    }

    [Serializable]
    class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders are {0} exception type, {1} message, {2} primary (inner) exception text and
        /// {3} nested exception text, each block framed by start and end markers.
        /// </summary>
        const string formatString =
            "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n" +          "\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        /// <summary>
        /// Second exception raised while handling the primary one, kept apart from InnerException,
        /// which holds the primary failure.
        /// </summary>
        private global::System.Exception m_NestedException;

        // Serialization

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key written by GetObjectData; if the two key strings differ, GetValue
            // cannot find the entry and throws.
            m_NestedException = (global::System.Exception)info.GetValue("NestedException", typeof(global::System.Exception));
        }

        public ModuleLoadExceptionHandlerException(String message, global::System.Exception innerException, global::System.Exception nestedException)
            : base(message, innerException)
        {
            m_NestedException = nestedException;
        }

        public global::System.Exception NestedException
        {
            get { return m_NestedException; }
            set { m_NestedException = value; }
        }

        public override String ToString()
        {
            String innerExceptionText = InnerException != null ?
                InnerException.ToString() : String.Empty;
            String nestedExceptionText = NestedException != null ?
                NestedException.ToString() : String.Empty;

            // Null parts become empty strings, so with no inner or nested exception the marker
            // blocks still appear, just empty.
            return String.Format(formatString, GetType(), Message != null ?
                        Message : String.Empty, innerExceptionText, nestedExceptionText);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Stored with the declared type Exception so the serialization constructor can read it
            // back as that same type.
            info.AddValue("NestedException", m_NestedException, typeof(global::System.Exception));
        }
    }//class

    /// <summary>
    /// Enumerating a Stack yields the most recently pushed handler first, so cleanup runs in
    /// reverse order of registration.
    /// </summary>
    class ModuleUninitializer : Stack
    {
        /// <summary>
        /// The lock is static, so AddHandler and the unload callback are serialized against each
        /// other on every thread.
        /// </summary>
        static Object lockobject = new Object();

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag is set only once the lock is actually held, so the finally block
                // exits only a lock that was taken.
                Monitor.Enter(lockobject, ref lockTaken);
                // Prepares the handler ahead of time so it can later run inside the constrained
                // region of SingletonDomainUnload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(lockobject);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // Creating the singleton in the static constructor subscribes the unload handler once,
            // on first use of the type.
            _ModuleUninitializer = new ModuleUninitializer();
        }//ModuleUninitializer

        [SecuritySafeCritical]
        ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            // Both events share one handler, so cleanup is reached whether the domain unloads or
            // the process exits.
            AppDomain.CurrentDomain.ProcessExit  += handler;
        }//ModuleUninitializer

        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(Object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(lockobject, ref lockTaken);
                // Handlers are read, not popped, so the stack keeps them; if one throws, later
                // ones are skipped and the finally block still releases the lock.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(lockobject);
            }
        }//SingletonDomainUnload

        internal static ModuleUninitializer _ModuleUninitializer; 
    }//ModuleUninitializer

    [Serializable]
    class OpenMPWithMultipleAppdomainsException : global::System.Exception
    {
        // Serialization

        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The parameterless base constructor supplies the default System.Exception message.
        /// </summary>
        public OpenMPWithMultipleAppdomainsException()
            : base()
        {
        }
    }//class
}
