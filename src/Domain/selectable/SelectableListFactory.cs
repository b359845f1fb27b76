/*
 * Builds a SelectableList from a sequence of EmpresaDTO, AnoAgricolaDTO, GrupoDeEstoqueDTO,
 * LocalDeArmazenagemDTO, ContaCorrenteDTO, UnidadeDeNegocioDTO, ItemDeEstoqueDTO, CentroDeCusto,
 * FazendaBO, CulturaBO, OperacaoAgricolaBO or string values, handing each element to the matching
 * Cria overload of SelectableItemFactory and adding what it returns. Every overload follows the
 * same steps: create a fresh item factory, create an empty list, walk the input once and return
 * the list. The compiler picks the overload from the static element type of the argument, so a
 * caller must pass a sequence typed with one of these element types.
 */
using System.Collections.Generic;
using System;
using Domain.ControleAgricola;
using DataTransfer.DTO;
using Domain.entity;
using Domain.PlanejamentoAgricola;

namespace Domain.selectable
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls and keeps nothing between
    /// them.
    /// </summary>
    public class SelectableListFactory
    {
        #region Public

        /// <summary>
        /// Add is called once per element, in the order the sequence yields them; an empty sequence
        /// gives an empty list, and a null sequence makes the foreach throw NullReferenceException
        /// before anything is returned.
        /// </summary>
        public SelectableList Cria(IEnumerable<EmpresaDTO> empresas)
        {
            // A new item factory per call keeps each call independent of the others; every
            // overload below repeats this.
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (EmpresaDTO dto in empresas)
            {
                // Overload resolution on the static type EmpresaDTO selects the matching
                // SelectableItemFactory.Cria; what a null element turns into is left to that
                // overload.
                result.Add(factory.Cria(dto));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<AnoAgricolaDTO> anos)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (AnoAgricolaDTO dto in anos)
            {
                result.Add(factory.Cria(dto));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<GrupoDeEstoqueDTO> gruposDeEstoque)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (GrupoDeEstoqueDTO dto in gruposDeEstoque)
            {
                result.Add(factory.Cria(dto));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<LocalDeArmazenagemDTO> locaisDeArmazenagem)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (LocalDeArmazenagemDTO dto in locaisDeArmazenagem)
            {
                result.Add(factory.Cria(dto));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<ContaCorrenteDTO> contasCorrentes)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (ContaCorrenteDTO dto in contasCorrentes)
            {
                result.Add(factory.Cria(dto));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<UnidadeDeNegocioDTO> unidades)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (UnidadeDeNegocioDTO dto in unidades)
            {
                result.Add(factory.Cria(dto));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<ItemDeEstoqueDTO> itens)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (ItemDeEstoqueDTO dto in itens)
            {
                result.Add(factory.Cria(dto));
            }
            return result;
        }

        /// <summary>
        /// This overload and the next three accept domain objects rather than DataTransfer DTOs, so
        /// callers can pass them without mapping them to DTOs first.
        /// </summary>
        public SelectableList Cria(IEnumerable<CentroDeCusto> centrosDeCustos)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (CentroDeCusto bo in centrosDeCustos)
            {
                result.Add(factory.Cria(bo));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<FazendaBO> fazendas)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (FazendaBO bo in fazendas)
            {
                result.Add(factory.Cria(bo));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<CulturaBO> culturas)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (CulturaBO bo in culturas)
            {
                result.Add(factory.Cria(bo));
            }
            return result;
        }

        public SelectableList Cria(IEnumerable<OperacaoAgricolaBO> operacoes)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (OperacaoAgricolaBO bo in operacoes)
            {
                result.Add(factory.Cria(bo));
            }
            return result;
        }

        /// <summary>
        /// Bare names work too: a sequence { "A", "B" } yields two items, one per string, with
        /// their content left to SelectableItemFactory.Cria(string).
        /// </summary>
        public SelectableList Cria(IEnumerable<String> nomes)
        {
            SelectableItemFactory factory = new SelectableItemFactory();
            SelectableList result = new SelectableList();
            foreach (String nome in nomes)
            {
                result.Add(factory.Cria(nome));
            }
            return result;
        }

        #endregion Public
    }
}
