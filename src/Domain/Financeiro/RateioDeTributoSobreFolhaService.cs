/*
 * Splits each requested tax value across cost centers for a competence month, in one of two ways.
 * CalculaRateio validates the request, stores it in Request, and dispatches on OpcaoDeRateio to
 * one of two private methods. Both methods rebuild Response.Itens, rounding each share to two
 * decimals. Response is created once per service instance, so every call returns and overwrites
 * that same object.
 */
using DataTransfer;
using DataTransfer.DTO;
using Domain.interfaces;
using System;
using System.Linq;

namespace Domain.Financeiro
{
	public class RateioDeTributoSobreFolhaService : Domain.service.BasicService
	{
		private const int menorMes = 1;
		private const int maiorMes = 12;

		/// <summary>
		/// Fixed at construction, the valid year range runs from 40 years before the current year
		/// to the year after it.
		/// </summary>
		private readonly int menorAno;
		private readonly int maiorAno;

		private RateioDeTributoSobreFolhaRequest Request { get; set; }
		private RateioDeTributoSobreFolhaResponse Response { get; }

		public RateioDeTributoSobreFolhaService(Domain.interfaces.IRepositorio repositorio) : base()
		{
			var menor = DateTime.Today;
			menor = menor.AddYears(-40);
			menorAno = menor.Year;

			var maior = DateTime.Today;
			maior = maior.AddYears(+1);
			maiorAno = maior.Year;

			Response = new RateioDeTributoSobreFolhaResponse();

			this.repositorio = repositorio;
		}

		public RateioDeTributoSobreFolhaResponse CalculaRateio(RateioDeTributoSobreFolhaRequest request)
		{
			Request = request;

			if (request.IdEmpresa == 0)
			{
				throw new Exception("Empresa não informada!");
			}
			if (request.MesDeCompetencia < menorMes || request.MesDeCompetencia > maiorMes)
			{
				throw new Exception("Mês de competência inválido!");
			}
			if (request.AnoDeCompetencia < menorAno || request.AnoDeCompetencia > maiorAno)
			{
				throw new Exception("Ano de competência inválido!");
			}
			// Zero or negative values are rejected, but an empty Itens passes and yields an empty
			// result.
			if (request.Itens.Any(i => i.Valor <= 0))
			{
				throw new Exception("Valor não informado para um ou mais códigos de receita!");
			}
			// Matching is exact and case-sensitive; any other option skips calculation and returns
			// Response unchanged.
			switch (request.OpcaoDeRateio)
			{
				case "ProporcionalAosSalarios":
					{
						calculaRateioProporcionalAosSalarios();
						break;
					}
				case "RepeticaoDoMesAnterior":
					{
						repeteRateioDoMesAnterior();
						break;
					}
			}
			return Response;
		}

		private void calculaRateioProporcionalAosSalarios()
		{
			var empresa = repositorio.Empresas.ConsultaEmpresa(Request.IdEmpresa);
			if (empresa == null)
			{
				throw new Exception("Empresa não encontrada!");
			}
			// Payroll is gathered from every company sharing the requested company's unformatted
			// CNPJ/CPF, not only the requested one.
			var idEmpresasComMesmoCNPJ = repositorio.Empresas.ListaEmpresasPeloCnpjCpf(empresa.CnpjCpfSemFormatacao)
				.Select(e => e.Id)
				.ToList();
			var rateios = repositorio.FolhasDePagamento.ListaFolhas(idEmpresasComMesmoCNPJ, Request.AnoDeCompetencia, Request.MesDeCompetencia)
				.GroupBy(f => f.IdCentroDeCusto)
				.Select(grupo => new { Key = grupo.Key, Sum = grupo.Sum(g => g.ValorTotalLiquido) })
				.ToList();
			var totalDosRateios = rateios.Sum(f => f.Sum);
			// This check also prevents division by zero below, including when net totals of
			// opposite sign cancel out.
			if (totalDosRateios == 0)
			{
				throw new Exception($"Não há folhas lançadas para a compentência {Request.MesDeCompetencia:00}/{Request.AnoDeCompetencia}");
			}
			var idsDosCentrosDeCustos = rateios
				.Select(f => f.Key)
				.ToList();
			// The cost-center ids are passed to CriaPool before the Consulta calls in the loop
			// below.
			repositorio.CentrosDeCustos.CriaPool(idsDosCentrosDeCustos);
			Response.Itens = new System.Collections.Generic.List<RateioDeTributoSobreFolhaResponse.Item>();
			foreach (var itemDoRequest in Request.Itens)
			{
				var receita = new RateioDeTributoSobreFolhaResponse.Item
				{
					IdReceitaESocial = itemDoRequest.IdReceitaESocial,
					Valor = itemDoRequest.Valor,
					Rateios = new System.Collections.Generic.List<RateioDeTributoSobreFolhaResponse.Rateio>()
				};
				Response.Itens.Add(receita);
				foreach (var f in rateios)
				{
					// With three cost centers of equal payroll, each share is 1/3, so a value of
					// 100 gives 33.33 three times. decimal.Round uses banker's rounding here.
					var porcentagemDoRateio = f.Sum / totalDosRateios;
					var rateio = new RateioDeTributoSobreFolhaResponse.Rateio
					{
						IdCentroDeCustos = f.Key,
						NomeDoCentroDeCustos = repositorio.CentrosDeCustos.Consulta(f.Key)?.Nome,
						Valor = decimal.Round(receita.Valor * porcentagemDoRateio, 2)
					};
					receita.Rateios.Add(rateio);
				}
				// Rounding can leave the shares off by cents; in the 100 example they sum to
				// 99.99, so the last share becomes 33.34 and the shares add up exactly to the item
				// value.
				var totalCalculado = receita.Rateios.Sum(r => r.Valor);
				var diferenca = receita.Valor - totalCalculado;
				if (diferenca != 0)
				{
					receita.Rateios.Last().Valor += diferenca;
				}
			}
		}

		private void repeteRateioDoMesAnterior()
		{
			// calculando mês anterior
			var mes = Request.MesDeCompetencia - 1;
			if (mes < menorMes)
			{
				mes = maiorMes;
			}
			// Month 12 can only come from the January wrap, so only that case steps back a year.
			var ano = (mes == maiorMes) ? Request.AnoDeCompetencia - 1 : Request.AnoDeCompetencia;
			// obtendo rateios do mes anterior
			var tributos = repositorio.TributosSobreFolha.ListaTributos(Request.IdEmpresa, ano, mes)
				.Select(t => t)
				.ToList();
			if (!tributos.Any())
			{
				throw new Exception($"Não há tributos lançados para o mês de competência {mes:00}/{ano}");
			}
			// montando resposta por receita
			Response.Itens = new System.Collections.Generic.List<RateioDeTributoSobreFolhaResponse.Item>();
			foreach (var itemDoRequest in Request.Itens)
			{
				var receita = new RateioDeTributoSobreFolhaResponse.Item
				{
					IdReceitaESocial = itemDoRequest.IdReceitaESocial,
					Valor = itemDoRequest.Valor,
					Rateios = new System.Collections.Generic.List<RateioDeTributoSobreFolhaResponse.Rateio>()
				};
				Response.Itens.Add(receita);
				// obtendo rateios do mes anterior para a receita em questão
				var rateios = new System.Collections.Generic.List<TributoSobreFolhaBO.Rateio>();
				foreach (var tributo in tributos)
				{
					// Only the first item per tax matching this revenue code contributes its
					// shares.
					var item = tributo.Itens.FirstOrDefault(i => i.IdReceitaESocial == receita.IdReceitaESocial);
					if (item != null)
					{
						rateios.AddRange(item.Rateios);
					}
				}
				if (!rateios.Any())
				{
					// One revenue code lacking shares last month aborts the whole calculation.
					throw new Exception("Não ha rateios no mês anterior para um ou mais códigos de receita!");
				}
				// obtendo total de cada centro de custos
				var agrupados = rateios
					.GroupBy(r => r.IdCentroDeCustos)
					.Select(grupo => new { Key = grupo.Key, Sum = grupo.Sum(g => g.Valor) })
					.ToList();
				// No zero check here; if last month's shares sum to zero, the decimal division
				// below throws DivideByZeroException.
				var totalDosRateios = agrupados.Sum(f => f.Sum);
				var idsDosCentrosDeCustos = agrupados.Select(f => f.Key).ToList();
				// CriaPool runs once per revenue item, with that item's cost centers.
				repositorio.CentrosDeCustos.CriaPool(idsDosCentrosDeCustos);
				// montando rateios
				foreach (var f in agrupados)
				{
					var porcentagemDoRateio = f.Sum / totalDosRateios;
					var rateio = new RateioDeTributoSobreFolhaResponse.Rateio
					{
						IdCentroDeCustos = f.Key,
						NomeDoCentroDeCustos = repositorio.CentrosDeCustos.Consulta(f.Key)?.Nome,
						Valor = decimal.Round(receita.Valor * porcentagemDoRateio, 2)
					};
					receita.Rateios.Add(rateio);
				}
				// ajustando arredondamentos
				var totalCalculado = receita.Rateios.Sum(r => r.Valor);
				var diferenca = receita.Valor - totalCalculado;
				if (diferenca != 0)
				{
					receita.Rateios.Last().Valor += diferenca;
				}
			}
		}
	}
}
