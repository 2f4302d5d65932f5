/*
 * Declares an empty public class with no members.
 */
namespace Manhattan {
    public class ManhattanNet_Binding_Dll {
    }
}
