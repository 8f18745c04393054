/*
 * Declares the callback shape that receives a GaId string.
 */
namespace ALRITRA
{
    public class BridgeDelegate
    {
        
        public delegate void OnGaId(string gaId);
    }
    
}
