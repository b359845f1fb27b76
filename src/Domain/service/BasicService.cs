/*
 * Base for services, holding the repository they use; it stays null until set through Repositorio.
 */
using Domain.interfaces;

namespace Domain.service
{
    public abstract class BasicService
    {
        protected IRepositorio repositorio = null;
        public IRepositorio Repositorio { get { return repositorio; } set { repositorio = value; } }
    }
}
