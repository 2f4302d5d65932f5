/*
 * Movie clip exposing five MinifigPlaceholder fields, Minifig_1 through Minifig_5, declared in
 * numeric order; it has no methods.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class SelectedMinifigBar : SwfMovieClip
    {
        public MinifigPlaceholder Minifig_1;
        public MinifigPlaceholder Minifig_2;
        public MinifigPlaceholder Minifig_3;
        public MinifigPlaceholder Minifig_4;
        public MinifigPlaceholder Minifig_5;
    }
}
