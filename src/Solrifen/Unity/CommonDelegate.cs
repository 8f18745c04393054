/*
 * Declares callback types for events that carry no ad ID, plus one that carries a result string.
 */
namespace Solrifen.Unity
{
    public class CommonDelegate
    {
        public delegate void DidClick();

        public delegate void DidFail();

        public delegate void DidResult(string result);

        public delegate void DidSuccess();
    }
}
