using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.selectable
{
    /// <summary>Lista de itens selecionáveis (filtros de relatórios e consultas).</summary>
    public class SelectableList : BindingList<SelectableItem>
    {
        /// <summary>Ids dos itens selecionados.</summary>
        public List<int> SelectedIds()
        {
            return this.Where(i => i.Selected).Select(i => i.Id).ToList();
        }

        /// <summary>Textos dos itens selecionados, separados por <paramref name="separador"/>.</summary>
        public string SelectedCaptions(string separador)
        {
            return string.Join(separador, this.Where(i => i.Selected).Select(i => i.Caption));
        }
    }
}
