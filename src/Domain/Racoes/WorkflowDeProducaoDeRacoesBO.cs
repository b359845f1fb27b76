/*
 * Models the production workflow for one date as a list of steps, each identified by a step number
 * from EtapaDeProducaoDeRacoesVO and holding when it was done and by which user. Named accessors
 * find each known step by its number. Batches are not stored; they are queried from the repository
 * by production date on every read. Steps follow the same ownership pattern as plan items: adding
 * one stamps it with the workflow's Id and repository and subscribes it to the workflow's change
 * notifications. Atualiza rebuilds all steps from a DTO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using jr = Constants.VO.JsonResumoVO;
using static Constants.VO.EtapaDeProducaoDeRacoesVO;
using Domain.Estoques;
using DataTransfer.DTO;

namespace Domain.Racoes
{
    public class WorkflowDeProducaoDeRacoesBO : BasicBO
    {
        public DateTime DataDeProducao
        {
            get => dataDeProducao;
            // Bateladas and IsContemRacoesMedicadas are also notified because both are computed
            // from the date.
            set
            {
                if (DateTime.Equals(dataDeProducao, value)) return;
                dataDeProducao = value;
                OnPropertyChanged(jr.Bateladas);
                OnPropertyChanged(jr.IsContemRacoesMedicadas);
                OnPropertyChanged(jr.DataDeProducao);
            }
        }

        public List<EtapaBO> Etapas { get; } = new List<EtapaBO>();

        /// <summary>
        /// Each accessor returns the first step with the matching number, or null if the workflow
        /// has none.
        /// </summary>
        public EtapaBO EtapaDePlanejamentoDaProducao => Etapas.FirstOrDefault(e => e.NumeroDaEtapa == PlanejamentoDaProducao.Numero);
        public EtapaBO EtapaDeVerificacaoDeIngredientes => Etapas.FirstOrDefault(e => e.NumeroDaEtapa == VerificacaoDeIngredientes.Numero);
        public EtapaBO EtapaDePesagemDeMedicamentos => Etapas.FirstOrDefault(e => e.NumeroDaEtapa == DosagemDeMedicamentos.Numero);
        public EtapaBO EtapaDePesagemDeMicroIngredientes => Etapas.FirstOrDefault(e => e.NumeroDaEtapa == PesagemDeMicroIngredientes.Numero);
        public EtapaBO EtapaDeConferenciaDaPesagem => Etapas.FirstOrDefault(e => e.NumeroDaEtapa == ConferenciaDaPesagem.Numero);
        public EtapaBO EtapaDeMisturaEArmazenamento => Etapas.FirstOrDefault(e => e.NumeroDaEtapa == MisturaEArmazenagem.Numero);

        public List<BateladaDeRacaoBO> Bateladas
        {
            // Queries the repository on every access with no caching, and associates the results
            // with the repository before returning them.
            get
            {
                var bateladas = repositorio.BateladasDeRacao.ListaBateladasDaData(DataDeProducao);
                repositorio.Associa(bateladas);
                return bateladas;
            }
        }


        /// <summary>
        /// Runs a fresh batch query and may load each batch's stock item. It is false when there
        /// are no batches for the date.
        /// </summary>
        public bool IsContemRacoesMedicadas => Bateladas.Any(b => b.ItemDeEstoque.CategoriaDeRacao.IsMedicada);

        /// <summary>
        /// Unlike plan items, the step's IdWorkflow is set immediately; the subscription keeps it
        /// in step if the workflow's Id changes later.
        /// </summary>
        public void AdicionaEtapa(EtapaBO etapa)
        {
            Etapas.Add(etapa);
            etapa.IdWorkflow = Id;
            etapa.Repositorio = repositorio;
            PropertyChanged += etapa.WorkflowChanged;
        }
        public void AdicionaEtapas(IEnumerable<EtapaBO> etapasAAdicionar)
        {
            foreach (var etapa in etapasAAdicionar) AdicionaEtapa(etapa);
        }
        public void RemoveEtapa(EtapaBO etapa)
        {
            PropertyChanged -= etapa.WorkflowChanged;
            Etapas.Remove(etapa);
        }
        public void RemoveEtapas()
        {
            // Iterates over a copy because RemoveEtapa changes Etapas.
            foreach (var etapa in Etapas.ToList()) RemoveEtapa(etapa);
        }

        /// <summary>
        /// Replaces all steps with new EtapaBO instances. A step whose DTO has no Log gets null for
        /// its completion time and user.
        /// </summary>
        public void Atualiza(WorkflowDeProducaoDeRacoesDTO workflowDTO)
        {
            DataDeProducao = workflowDTO.DataDeProducao;
            RemoveEtapas();
            foreach (var etapa in workflowDTO.Etapas)
            {
                var etapaBO = new EtapaBO
                {
                    Id = etapa.Id,
                    DataEHoraRealizacao = etapa.Log?.DataEHoraRealizacao,
                    IdUsuario = etapa.Log?.IdUsuario,
                    NumeroDaEtapa = etapa.NumeroDaEtapa
                };
                AdicionaEtapa(etapaBO);
            }
        }

        public class EtapaBO : BasicBO
        {
            public int IdWorkflow
            {
                get => idWorkflow;
                set
                {
                    if (idWorkflow == value) return;
                    idWorkflow = value;
                    OnPropertyChanged(jr.IdWorkflow);
                }
            }
            public int NumeroDaEtapa
            {
                get => numeroDaEtapa;
                set
                {
                    if (numeroDaEtapa == value) return;
                    numeroDaEtapa = value;
                    OnPropertyChanged(jr.NumeroDaEtapa);
                }
            }
            public DateTime? DataEHoraRealizacao
            {
                get => dataEHoraRealizacao;
                set
                {
                    if (Nullable.Equals(dataEHoraRealizacao, value)) return;
                    dataEHoraRealizacao = value;
                    OnPropertyChanged(jr.DataEHoraRealizacao);
                }
            }
            public int? IdUsuario
            {
                get => idUsuario;
                set
                {
                    if (Nullable.Equals(idUsuario, value)) return;
                    idUsuario = value;
                    OnPropertyChanged(jr.IdUsuario);
                }
            }

            /// <summary>
            /// Reacts only to Id and Repositorio changes; sender must be a
            /// WorkflowDeProducaoDeRacoesBO, or the cast yields null and the access throws.
            /// </summary>
            public void WorkflowChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        IdWorkflow = (sender as WorkflowDeProducaoDeRacoesBO).Id;
                        break;
                    case nameof(Repositorio):
                        repositorio = (sender as WorkflowDeProducaoDeRacoesBO).Repositorio;
                        break;
                }
            }

            /// <summary>
            /// Backing fields for the notifying properties above.
            /// </summary>
            int idWorkflow;
            int numeroDaEtapa;
            DateTime? dataEHoraRealizacao;
            int? idUsuario;
        }

        /// <summary>
        /// Backing field for DataDeProducao.
        /// </summary>
        DateTime dataDeProducao;
    }
}
