/*
 * Adds derived views and child-collection management to the sales invoice business object. The
 * read-only properties filter or total the items, duplicatas and volumes, and the weight and
 * contract checks combine several collections or query the repository. Each Adiciona method puts a
 * child into its collection, gives it the invoice's current Id and repository, and subscribes its
 * NotaChanged handler to this object's PropertyChanged. Each Remove method takes the child out and
 * unsubscribes it. The plural overloads loop over the singular ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Infra;

namespace Domain.Vendas
{
	public partial class NotaFiscalDeSaidaBO : BasicBO
	{
		/// <summary>
		/// ToList builds a new list on each read, so adding to or removing from the result does not
		/// change Itens.
		/// </summary>
		public List<Item> ItensComIndicacaoDeLocalDeArmazenagem => Itens.Where(i => i.IdLocalDeArmazenagem.HasValue).ToList();
		public List<Item> ItensComIndicacaoDeLavouraDeOrigem => Itens.Where(i => i.LavourasDeOrigem != null && i.LavourasDeOrigem.Any()).ToList();
		public bool IsSaida => TipoDeNotaFiscal == TipoDeNotaFiscalVO.Saida.Id;
		public bool IsEntrada => TipoDeNotaFiscal == TipoDeNotaFiscalVO.Entrada.Id;
		public bool IsDevolucao => Finalidade == FinalidadeDeNFeVO.Devolucao.Codigo;

		public bool IsDevolucaoDeAtivoImobilizado
		{
			get
			{
				var cfops = new List<int> {5555, 6555};
				// True only for a devolução with at least one item whose CfopSaida is one of the
				// two listed codes; items without a CFOP are skipped.
				return IsDevolucao && Itens.Any(i => i.CfopSaida.HasValue && cfops.Contains(i.CfopSaida.Value));
			}
		}

		public bool IsNotaFiscalFatura => IdTipo == TipoDeNotaFiscalDeSaidaVO.NotaFiscalFatura.Id;
		/// <summary>
		/// Duplicatas whose IdContaAReceber is zero or negative are left out.
		/// </summary>
		public List<int> IdsContasAReceber => Duplicatas.Where(d => d.IdContaAReceber > 0).Select(d => d.IdContaAReceber).ToList();
		/// <summary>
		/// Items without a contract add a single null entry after Distinct: contracts 7, 7 and null
		/// give [7, null].
		/// </summary>
		public List<int?> IdsContratosDeVendaDeGraos => Itens.Select(i => i.IdContratoDeVendaDeGraos).Distinct().ToList();

		public PesoTransportadoDTO.Peso PesoTransportado
		{
			get
			{
				// These local functions return null for a missing or empty collection, so the ??
				// chains below can fall back to the next source.
				decimal? calculaVolumeBruto() => Volumes == null || !Volumes.Any() ? (decimal?)null : Volumes.Sum(v => v.PesoBruto ?? 0);
				decimal? calculaVolumeLiquido() => Volumes == null || !Volumes.Any() ? (decimal?)null : Volumes.Sum(v => v.PesoLiquido ?? 0);
				decimal? calculaPesoEmKg() => Itens == null || !Itens.Any() ? (decimal?)null : Itens.Sum(i => i.PesoEmKg);

				// Volume weights take precedence over item weights, and the int cast truncates.
				// Bruto 1000.9 and liquido 950.2 give 1000 and 950, so Tara is 50. With no
				// volumes, both weights come from PesoEmKg and Tara is 0. Volumes whose weights
				// are all null sum to 0, and the item weights are not used.
				var pesoBrutoEmKg = (int)(calculaVolumeBruto() ?? calculaPesoEmKg() ?? 0);
				var pesoLiquidoEmKg = (int)(calculaVolumeLiquido() ?? calculaPesoEmKg() ?? 0);

				var pesoTransportado = new PesoTransportadoDTO.Peso
				{
					PesoBruto = pesoBrutoEmKg,
					Tara = pesoBrutoEmKg - pesoLiquidoEmKg,
					PesoLiquido = pesoLiquidoEmKg
				};

				return pesoTransportado;
			}
		}

		/// <summary>
		/// Only items whose CST is the substitution code 10 add their ValorIcmsSt. The result is 0
		/// when no item matches.
		/// </summary>
		public decimal ValorIcms10 => Itens.Where(i => i.CstIcms == CstIcmsVO.SubstituicaoTributaria10.Codigo).Sum(i => i.ValorIcmsSt);

		/// <summary>
		/// Loads the contract from the repository on every call. Both tests can run: a contract
		/// that fails the origin-side match can still match on the destination side.
		/// </summary>
		public bool IsRelacionadaAContratoDeVenda(int idContrato)
		{
			var contrato = repositorio.ContratosDeVendaDeGraos.Consulta(idContrato);

			if (contrato.IsPesoEClassificacaoNaOrigem || DispensaConfirmacao)
			{
				// Origin weighing, or DispensaConfirmacao, links an item to the contract directly
				// through IdContratoDeVendaDeGraos.
				if (Itens.Any(i => i.IdContratoDeVendaDeGraos == idContrato))
				{
					return true;
				}
			}

			if (contrato.IsPesoEClassificacaoNoDestino)
			{
				// Destination weighing links an item to the contract through the appropriations of
				// its delivery confirmation. Items without a confirmation are ignored.
				var itens = Itens.Where(i => i.ItemDeConfirmacaoDeEntrega != null);

				foreach (var item in itens)
				{
					if (item.ItemDeConfirmacaoDeEntrega.ApropriacoesAContratos.Any(a => a.IdContrato == idContrato))
					{
						return true;
					}

					// A confirmation with no appropriations falls back to the item's own contract
					// id.
					if ((item.ItemDeConfirmacaoDeEntrega.ApropriacoesAContratos?.Count ?? 0) == 0 && item.IdContratoDeVendaDeGraos == idContrato)
					{
						return true;
					}
				}
			}

			return false;
		}

		public void AdicionaItem(Item item)
		{
			Itens.Add(item);

			// IdNota copies the invoice's Id at the time of the call, so a later change to Id does
			// not reach the item through this step.
			item.IdNota = Id;
			item.Nota = this;
			item.Repositorio = repositorio;

			// The credit and debit codings get the repository only when they are present.
			if (item.CodificacaoDoCredito != null)
			{
				item.CodificacaoDoCredito.Repositorio = repositorio;
			}

			if (item.CodificacaoDoDebito != null)
			{
				item.CodificacaoDoDebito.Repositorio = repositorio;
			}

			// Adding the same item twice subscribes its handler twice, so it then runs twice for
			// each change.
			PropertyChanged += item.NotaChanged;
		}

		/// <summary>
		/// Items before one whose AdicionaItem throws stay added.
		/// </summary>
		public void AdicionaItens(IEnumerable<Item> itens)
		{
			foreach (var item in itens)
			{
				AdicionaItem(item);
			}
		}

		public void AdicionaDuplicata(Duplicata duplicata)
		{
			Duplicatas.Add(duplicata);

			duplicata.IdNota = Id;
			duplicata.Repositorio = repositorio;

			PropertyChanged += duplicata.NotaChanged;
		}

		public void AdicionaDuplicatas(IEnumerable<Duplicata> duplicatas)
		{
			foreach (var duplicata in duplicatas)
			{
				AdicionaDuplicata(duplicata);
			}
		}

		public void AdicionaVolume(Volume volume)
		{
			Volumes.Add(volume);

			volume.IdNota = Id;
			volume.Repositorio = repositorio;

			PropertyChanged += volume.NotaChanged;
		}

		public void AdicionaVolumes(IEnumerable<Volume> volumes)
		{
			foreach (var volume in volumes)
			{
				AdicionaVolume(volume);
			}
		}

		public void AdicionaEvento(Evento evento)
		{
			Eventos.Add(evento);

			evento.IdNota = Id;
			evento.Repositorio = repositorio;

			PropertyChanged += evento.NotaChanged;
		}

		public void AdicionaEventos(IEnumerable<Evento> eventos)
		{
			foreach (var evento in eventos)
			{
				AdicionaEvento(evento);
			}
		}

		public void AdicionaNotaReferenciada(NotaReferenciada notaReferenciada)
		{
			NotasReferenciadas.Add(notaReferenciada);

			notaReferenciada.IdNota = Id;
			notaReferenciada.Repositorio = repositorio;

			PropertyChanged += notaReferenciada.NotaChanged;
		}

		public void AdicionaNotasReferenciadas(IEnumerable<NotaReferenciada> notasReferenciadas)
		{
			foreach (var notaReferenciada in notasReferenciadas)
			{
				AdicionaNotaReferenciada(notaReferenciada);
			}
		}

		public void AdicionaRetencao(RetencaoBO retencao)
		{
			Retencoes.Add(retencao);

			retencao.IdNota = Id;
			retencao.Repositorio = repositorio;

			PropertyChanged += retencao.NotaChanged;
		}

		public void AdicionaRetencoes(IEnumerable<RetencaoBO> retencoes)
		{
			foreach (var retencao in retencoes)
			{
				AdicionaRetencao(retencao);
			}
		}

		public void RemoveItem(Item item)
		{
			Itens.Remove(item);
			
			// Unsubscribing removes one subscription. IdNota, Nota and Repositorio stay set on the
			// removed item.
			PropertyChanged -= item.NotaChanged;
		}

		public void RemoveItens(IEnumerable<Item> itens)
		{
			foreach (var item in itens)
			{
				RemoveItem(item);
			}
		}

		public void RemoveDuplicata(Duplicata duplicata)
		{
			Duplicatas.Remove(duplicata);
			
			PropertyChanged -= duplicata.NotaChanged;
		}

		public void RemoveDuplicatas(IEnumerable<Duplicata> duplicatas)
		{
			foreach (var duplicata in duplicatas)
			{
				RemoveDuplicata(duplicata);
			}
		}

		public void RemoveVolume(Volume volume)
		{
			Volumes.Remove(volume);
			
			PropertyChanged -= volume.NotaChanged;
		}

		public void RemoveVolumes(IEnumerable<Volume> volumes)
		{
			foreach (var volume in volumes)
			{
				RemoveVolume(volume);
			}
		}

		public void RemoveEvento(Evento evento)
		{
			Eventos.Remove(evento);
			
			PropertyChanged -= evento.NotaChanged;
		}

		public void RemoveEventos(IEnumerable<Evento> eventos)
		{
			foreach (var evento in eventos)
			{
				RemoveEvento(evento);
			}
		}

		public void RemoveNotaReferenciada(NotaReferenciada notaReferenciada)
		{
			NotasReferenciadas.Remove(notaReferenciada);
			
			PropertyChanged -= notaReferenciada.NotaChanged;
		}

		public void RemoveNotasReferenciadas(IEnumerable<NotaReferenciada> notasReferenciadas)
		{
			foreach (var notaReferenciada in notasReferenciadas)
			{
				RemoveNotaReferenciada(notaReferenciada);
			}
		}

		public void RemoveRetencao(RetencaoBO retencao)
		{
			Retencoes.Remove(retencao);
			
			PropertyChanged -= retencao.NotaChanged;
		}

		public void RemoveRetencoes(IEnumerable<RetencaoBO> retencoes)
		{
			foreach (var retencao in retencoes)
			{
				RemoveRetencao(retencao);
			}
		}
	}
}
