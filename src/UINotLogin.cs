/*
 * Panel with no behaviour of its own beyond what UIBase gives it.
 */
using MS;

public class UINotLogin : UIBase
{
      
}
