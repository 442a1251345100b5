/*
 * Plain data holder for a city: name, country, coordinates, image file.
 */
namespace BioRescue.Jeux
{  
    public class Ville
    {
        public string nom;
        public string pays;
        public float longitude;
        public float latitude;
        public string imagefile;
    }
}
