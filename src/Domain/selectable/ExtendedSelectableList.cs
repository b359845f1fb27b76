using System.Collections.Generic;

namespace Domain.selectable
{
    /// <summary>Lista de seleção que é montada item a item e recebe a seleção por uma lista de ids.</summary>
    public class ExtendedSelectableList : SelectableList
    {
        public void AddItem(SelectableItem item)
        {
            Add(item);
        }

        /// <summary>Seleciona os itens cujos ids estão em <paramref name="selectedIds"/> e desmarca os demais.</summary>
        public void ApplySelectedIds(List<int> selectedIds)
        {
            foreach (var item in this)
                item.Selected = selectedIds.Contains(item.Id);
        }
    }
}
