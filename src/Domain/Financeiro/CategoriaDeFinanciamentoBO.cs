/*
 * Holds a financing category's name and calls OnPropertyChanged only when the name really changes.
 * Atualiza copies the name and TimeStamp from a DTO, so the name setter's check still applies.
 */
using DataTransfer.DTO;
using System;

namespace Domain.Financeiro
{
    public class CategoriaDeFinanciamentoBO : BasicBO
    {
        private string nome;

        public string Nome
        {
            get { return nome; }
            set { if (String.Equals(this.nome, value)) return; nome = value; OnPropertyChanged(PropriedadeCategoriaDeFinanciamento.Nome); }
        }

        public void Atualiza(CategoriaDeFinanciamentoDTO categoriaDTO)
        {
            this.Nome = categoriaDTO.Nome;
            this.TimeStamp = categoriaDTO.TimeStamp;
        }

        public CategoriaDeFinanciamentoBO()
        {
        }
    }
}
