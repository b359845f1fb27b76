namespace Constants.VO
{
    /// <summary>Plataformas (provedores) de NFS-e usadas pelos municípios em que as empresas emitem notas de serviços.</summary>
    public sealed class PlataformaNFSeVO
    {
        public static readonly PlataformaNFSeVO Gif = new PlataformaNFSeVO();

        private PlataformaNFSeVO()
        {
        }
    }
}
