/*
 * Holds the weighing tolerance for each ingredient class and maps it to and from its DTO. Atualiza
 * replaces Classes with fresh copies of the DTO's entries, and GeraDTO turns them back, adding the
 * last entry of the change log. The log is read lazily through Repositorio, which must be set
 * first, and is kept once found.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.interfaces;
using Newtonsoft.Json;
using PropertyChanged;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.Racoes
{
    /// <summary>
    /// The PropertyChanged.Fody attribute gives this class change notification for its settable
    /// properties.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ToleranciasPesagemIngredientesParaRacoesBO
    {
        private List<TransacaoRealizadaBO> logs;

        [IgnoreDataMember]
        public IRepositorio Repositorio { get; set; }

        public List<ClasseBO> Classes { get; set; }

        /// <summary>
        /// Returns the first class named exactly "Medicamentos", or null if there is none;
        /// FirstOrDefault throws if Classes has not been set yet.
        /// </summary>
        public ClasseBO Medicamentos => Classes.FirstOrDefault(c => c.Nome == "Medicamentos");

        public ClasseBO MicroIngredientes => Classes.FirstOrDefault(c => c.Nome == "Micro Ingredientes");

        [IgnoreDataMember]
        public List<TransacaoRealizadaBO> Logs
        {
            get
            {
                // Once loaded, the list is reused and never re-read. A missing parameter returns
                // null without caching, so the lookup repeats on each access.
                if (logs != null) return logs;
                var parametro = Repositorio.ParametrosDeSistema.ConsultaParametro("TOLERANCIAS_PESAGEM_INGREDIENTES_PARA_RACOES");
                if (parametro == null)
                    return null;
                logs = Repositorio.TransacoesRealizadas.ListaTransacoes("PARÂMETROS DE SISTEMA", parametro.Id);
                Repositorio.Associa(logs);
                return logs;
            }
        }

        public void Atualiza(ToleranciasPesagemIngredientesParaRacoesDTO toleranciasDTO)
        {
            // A new list replaces the old one rather than updating it, so anything still holding
            // the previous list keeps the old entries.
            Classes = new List<ClasseBO>();
            foreach (var t in toleranciasDTO.Classes)
            {
                var classe = new ClasseBO
                {
                    Nome = t.Nome,
                    Tolerancia = t.Tolerancia
                };
                Classes.Add(classe);
            }
        }

        public ToleranciasPesagemIngredientesParaRacoesDTO GeraDTO()
        {
            // Reading Logs may query the repository. Null or empty logs give a DTO whose Log is
            // null.
            var log = Logs?.LastOrDefault();
            return new ToleranciasPesagemIngredientesParaRacoesDTO
            {
                Classes = Classes.Select(c => c.GeraDTO()).ToList(),
                Log = log == null ? null : new ToleranciasPesagemIngredientesParaRacoesDTO.LogDTO
                {
                    DataEHora = log.DataEHora,
                    NomeDoUsuario = log.NomeDoUsuario
                }
            };
        }

        public class ClasseBO
        {
            public string Nome { get; set; }
            public decimal Tolerancia { get; set; }

            public ToleranciasPesagemIngredientesParaRacoesDTO.ClasseDTO GeraDTO()
            {
                return new ToleranciasPesagemIngredientesParaRacoesDTO.ClasseDTO
                {
                    Nome = Nome,
                    Tolerancia = Tolerancia
                };
            }
        }
    }
}
