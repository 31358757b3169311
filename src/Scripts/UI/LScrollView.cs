// A scrolled list of items made from one template (Loader's items in an NGUI scroll view).
public class LScrollView : Loader
{
}
