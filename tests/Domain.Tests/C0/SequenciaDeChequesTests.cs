/*
 * Checks that SequenciaDeChequesFactory creates one unissued cheque per number in the inclusive
 * range. Valida rejects a range that overlaps numbers the account already has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C0
{
	public class SequenciaDeChequesTests
	{
		[Fact]
		public void C0_24_cria_um_cheque_nao_emitido_por_numero_e_valida_repeticoes()
		{
			var repo = Fakes.Repo();
			var s = new SequenciaDeChequesFactory().CriaSequencia(new SequenciaDeChequesDTO { IdContaCorrente = 2, NumeroInicial = 101, NumeroFinal = 103, DataDeRegistro = new DateTime(2024, 1, 2) });
			Assert.Equal(new[] { "101 Não emitido", "102 Não emitido", "103 Não emitido" }, s.Cheques.Select(c => c.Numero + " " + c.Situacao));
			// Setting the sequence Id reaches every cheque.
			s.Id = 8;
			Assert.All(s.Cheques, c => Assert.Equal(8, c.IdSequencia));
			s.Repositorio = repo.Object;
			repo.Setup(r => r.Cheques.ListaNumeros(2)).Returns(new List<int> { 99, 100 });
			// 99 and 100 lie below 101, so this passes; 103 later falls inside the range.
			s.Valida();
			repo.Setup(r => r.Cheques.ListaNumeros(2)).Returns(new List<int> { 103 });
			Assert.Equal("A conta corrente já possui cheques com os mesmos números da sequência!", Assert.Throws<Exception>(() => s.Valida()).Message);
		}
	}
}
