/*
 * Turns many kinds of source collections into ExtendedSelectableList instances, with one Create
 * overload per element type; the compiler picks the overload from the static type of the
 * collection passed. Each overload makes a new list, adds one SelectableItem per source element in
 * enumeration order, and then, if selectedIds is not null, passes it to ApplySelectedIds on that
 * list. Most overloads build items through SelectableItemFactory.Cria. Others build the
 * SelectableItem inline, setting Caption and Id, and in some cases Objeto. No state is kept
 * between calls, because every call creates its own factory and list.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Constants.VO;
using Domain.entity;
using DataTransfer.Proxy;

namespace Domain.selectable
{
	/// <summary>
	/// Holds no fields, so one instance can serve any number of calls, and calls do not affect each
	/// other.
	/// </summary>
	public class ExtendedSelectableListFactory
	{
		/// <summary>
		/// Overload for plain strings; how each string becomes an item (caption, id) is decided by
		/// the Cria overload that takes a string. A null itens collection makes the foreach throw
		/// NullReferenceException, and an empty one yields an empty list.
		/// </summary>
		public ExtendedSelectableList Create( IEnumerable<string> itens, List<int> selectedIds)
		{
			// The factory is created fresh on every call and never stored, so Cria cannot carry
			// state across Create calls through this class.
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			// Items are added one at a time in the order the source enumerates them, so the list
			// order matches the source order.
			foreach (var item in itens) esl.AddItem(sif.Cria(item));
			// A null selectedIds skips the selection step and returns the list as built; an empty
			// list is still passed to ApplySelectedIds. The step runs only after the loop, so the
			// list it works on already holds every item.
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// This overload and the ones after it that use sif.Cria follow the same three steps as the
		/// string overload. They differ only in which Cria overload the element type selects, so
		/// caption and id rules for those types live in SelectableItemFactory.
		/// </summary>
		public ExtendedSelectableList Create( IEnumerable<ItemDeEstoqueDTO> itensDeEstoque, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in itensDeEstoque) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<LocalDeArmazenagemDTO> locaisDeArmazenagem, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in locaisDeArmazenagem) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<EmpresaDTO> empresas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in empresas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<UnidadeDeNegocioDTO> unidadesDeNegocio, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in unidadesDeNegocio) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<CentroDeCustoDTO> centrosDeCustos, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in centrosDeCustos) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<OrcamentoProxy> orcamentos, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in orcamentos) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<UsuarioDTO> usuarios, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in usuarios) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<UnidadeDeMedidaDTO> unidadesDeMedida, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in unidadesDeMedida) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<ClienteFornecedorProxy> fornecedores, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in fornecedores) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<ClienteFornecedorDTO> clientesFornecedores, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in clientesFornecedores) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<ModeloDeDocumentoDTO> modelos, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in modelos) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<GrupoDeEstoqueDTO> grupos, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in grupos) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<EventosDeFolhaDePagamentoDTO.Evento> eventos, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in eventos) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Unlike the others, this overload takes a single summary object and iterates its Pesagens
		/// collection, so both pesagens and pesagens.Pesagens must be non-null. The isSaida flag
		/// goes unchanged to every Cria call, so all items in one list are built with the same
		/// flag.
		/// </summary>
		public ExtendedSelectableList Create(SumariosDePesagensDTO pesagens, List<int> selectedIds, bool isSaida)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			// Cria here takes two arguments, so it resolves to a different factory overload from
			// the single-argument calls elsewhere.
			foreach (var item in pesagens.Pesagens) esl.AddItem(sif.Cria(item,isSaida));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<ContaCorrenteDTO> contasCorrentes, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in contasCorrentes) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<AnoAgricolaDTO> anosAgricolas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in anosAgricolas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<CulturaDTO> culturas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in culturas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<DeterminacaoDeUmidadeDTO> determinacoes, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in determinacoes) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<CategoriaDeClienteFornecedorDTO> categorias, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in categorias) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<TipoDeDocumento> tiposDeDocumentos, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in tiposDeDocumentos) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Fazenda and FazendaProxy (next overload) both have overloads. A collection typed as
		/// IEnumerable&lt;Fazenda&gt; comes here, and one typed as IEnumerable&lt;FazendaProxy&gt;
		/// goes to the next method.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<Fazenda> fazendas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in fazendas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<FazendaProxy> fazendas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in fazendas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<TalhaoProxy> talhoes, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in talhoes) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<GenericoVO> opcoes, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in opcoes) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<TabelaDeClassificacaoDeGraosDTO> tabelas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in tabelas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<BudgetProxy> budgets, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in budgets) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<DocumentosVinculadosDTO.Item> documentos, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in documentos) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<LocalDePecuariaDTO> locaisDaPecuaria, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in locaisDaPecuaria) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Builds items inline instead of through the factory: Caption comes from Nome, Id from Id,
		/// and Objeto keeps the whole source element so callers can get it back from a selected
		/// item.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<OperadorDTO> operadores, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in operadores)
				esl.AddItem(new SelectableItem{ Caption= item.Nome, Id=item.Id, Objeto=item });
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<HierarquiaDeContasDoBudgetDTO.Conta> contas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in contas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		public ExtendedSelectableList Create(IEnumerable<BalancaProxy> balancas, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in balancas) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// This overload takes CategoriaDeImobilizado and goes through the factory. The overload
		/// that takes CategoriaDeImobilizadoDTO builds its items inline, so the two can produce
		/// different captions for similar data.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<CategoriaDeImobilizado> categorias, List<int> selectedIds)
		{
			SelectableItemFactory sif = new SelectableItemFactory();
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in categorias) esl.AddItem(sif.Cria(item));
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// The caption adds the fleet code in parentheses only when it has visible text. For
		/// example, Descricao "Trator" with CodigoDeFrota "F12" gives "Trator (F12)", while a null,
		/// empty or whitespace-only code gives just "Trator".
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<ItemDeImobilizadoProxy> itens, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in itens)
				esl.AddItem(new SelectableItem
				{
					Caption = String.IsNullOrWhiteSpace(item.CodigoDeFrota) ? item.Descricao : item.Descricao + " (" + item.CodigoDeFrota + ")",
					Id = item.Id,
					Objeto = item
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Objeto is not set here, so a selected item carries only its caption and id. The caption
		/// is the issue date as day/month/year, then the total with thousands grouping and two
		/// decimals. For example, a total of 1234.5 shows as 1,234.50 under a culture that uses
		/// comma grouping and a dot decimal. String.Format is given no format provider, so both the
		/// date separator and the number separators follow the current culture.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<NotaDeDebitoProxy> notasDeDebito, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in notasDeDebito)
				esl.AddItem(new SelectableItem
				{
					Caption = String.Format("{0:dd/MM/yyyy} - {1:#,##0.00}",item.DataDeEmissao,item.ValorTotal),
					Id = item.Id
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Caption from Nome and Id from Id, with no Objeto, so only the caption and id reach the
		/// list.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<TipoDeMilhoVO> tipos, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in tipos)
				esl.AddItem(new SelectableItem
				{
					Caption = item.Nome,
					Id = item.Id
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Same caption-and-id shape as the previous overload: Nome and Id, with no Objeto.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<CategoriaDeImobilizadoDTO> categorias, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in categorias)
				esl.AddItem(new SelectableItem
				{
					Caption = item.Nome,
					Id = item.Id
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Caption comes from Descricao rather than Nome, with no Objeto attached.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<TipoDeManutencaoDTO> tipos, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in tipos)
				esl.AddItem(new SelectableItem
				{
					Caption = item.Descricao,
					Id = item.Id
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Caption joins Usuario and Descricao with " - ". String concatenation treats a null part
		/// as empty, so a null Usuario with Descricao "x" gives " - x" rather than throwing.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<ContaDeEmailDTO> contasDeEmail, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in contasDeEmail)
				esl.AddItem(new SelectableItem
				{
					Caption = item.Usuario + " - " + item.Descricao,
					Id = item.Id
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Id is taken from Codigo, not from an Id property. The values in selectedIds must
		/// therefore be Codigo values for this list to match them.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<TipoDeDocumentoLCDPRVO> tipos, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in tipos)
				esl.AddItem(new SelectableItem
				{
					Caption = item.Nome,
					Id = item.Codigo,
					Objeto = item
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Caption uses NomeESiglaDoEstado as it is, so its format comes entirely from that
		/// property. Objeto keeps the source element.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<MunicipioDTO> municipios, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in municipios)
				esl.AddItem(new SelectableItem
				{
					Caption = item.NomeESiglaDoEstado,
					Id = item.Id,
					Objeto = item
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Caption from Nome and Id from Id, with the source element kept as Objeto.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<ImoveisRuraisDTO.Item> imoveis, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in imoveis)
				esl.AddItem(new SelectableItem
				{
					Caption = item.Nome,
					Id = item.Id,
					Objeto = item
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Caption is the Numero value, so two entries with the same number look alike and differ
		/// only by Id.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<InscricaoEstadualDTO> inscricoes, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in inscricoes)
				esl.AddItem(new SelectableItem {
					Caption = item.Numero,
					Id = item.Id,
					Objeto = item
				});
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// Id is taken from IdDocumento, so selectedIds must hold document ids, not ids of the link
		/// records. A null TipoDeDocumento makes ToUpper throw and aborts the whole build. The
		/// weight format drops trailing zeros: 1500 shows as 1,500 and 1500.5 as 1,500.5, with
		/// separators from the current culture.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<VinculoDePesagemDTO> vinculos, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in vinculos)
				esl.AddItem(new SelectableItem
				{
					Caption = String.Format("{0:dd/MM/yyyy} - {1} {2} - {3:#,##0.##} Kg",item.DataDeReferencia, item.TipoDeDocumento.ToUpper(), item.NumeroDoDocumento, item.PesoVinculado),
					Id = item.IdDocumento,
					Objeto = item
				});
			// Selection is applied after every link is added, the same as in the other overloads.
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
		/// <summary>
		/// The id is zero-padded to at least four digits in the caption: 7 becomes 0007, and 12345
		/// stays 12345 because the format only pads and never truncates. Veterinario must be
		/// non-null for every prescription; if it is null, reading Nome throws and no list is
		/// returned.
		/// </summary>
		public ExtendedSelectableList Create(IEnumerable<PrescricaoDeMedicamentosParaRacaoDTO> prescricoes, List<int> selectedIds)
		{
			ExtendedSelectableList esl = new ExtendedSelectableList();
			foreach (var item in prescricoes)
				esl.AddItem(new SelectableItem
				{
					Caption = String.Format("{0:0000} - {1:dd/MM/yyyy} - {2}",item.Id, item.DataDeEmissao, item.Veterinario.Nome),
					Id = item.Id,
					Objeto = item
				});
			// Same closing step as every overload: selectedIds is applied only when it is not
			// null, and the new list is returned to the caller.
			if (selectedIds != null) esl.ApplySelectedIds(selectedIds);
			return esl;
		}
	}
}
