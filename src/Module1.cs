using Diagnostic;

/// <summary>
/// The module's global scope: the cancel flag that the test polls and the test object's
/// constructor. The C++ runtime's part of it stands in stubs/Module1.cs.
/// </summary>
internal static unsafe partial class Module1
{
    // Written from another thread while a test runs, so every read must see the latest value.
    public static volatile bool _cancel;

    /// <summary>
    /// Constructs the test object in the memory it is given and returns that same pointer.
    /// </summary>
    public static TestEvent* ConstructTestEvent(TestEvent* memory)
    {
        *memory = new TestEvent();
        return memory;
    }
}// Module1
