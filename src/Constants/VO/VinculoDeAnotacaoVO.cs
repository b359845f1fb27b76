/*
 * Closed set of seven document kinds an annotation can point at, with ids 1 to 7 and display
 * names. Vinculo maps a stored IdVinculo back to its instance and returns null for an unknown id
 * such as 8.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Tipos de documento a que uma anotação se vincula (IdVinculo); o IdObjeto é o número do documento.</summary>
    public sealed class VinculoDeAnotacaoVO
    {
        public static readonly VinculoDeAnotacaoVO OrdemDeCompra = new VinculoDeAnotacaoVO(1, "Ordem de Compra");
        public static readonly VinculoDeAnotacaoVO RequisicaoDeCompra = new VinculoDeAnotacaoVO(2, "Requisição de Compra");
        public static readonly VinculoDeAnotacaoVO NotaFiscalDeCompra = new VinculoDeAnotacaoVO(3, "Nota Fiscal de Compra");
        public static readonly VinculoDeAnotacaoVO ContaAPagar = new VinculoDeAnotacaoVO(4, "Conta a Pagar");
        public static readonly VinculoDeAnotacaoVO ContaAReceber = new VinculoDeAnotacaoVO(5, "Conta a Receber");
        public static readonly VinculoDeAnotacaoVO NotaFiscalDeSaida = new VinculoDeAnotacaoVO(6, "Nota Fiscal de Saída");
        public static readonly VinculoDeAnotacaoVO OrdemDeServico = new VinculoDeAnotacaoVO(7, "Ordem de Serviço");

        /// <summary>
        /// Follows the instances because static fields initialize in textual order; Vinculo finds a
        /// new kind only once it is listed here.
        /// </summary>
        private static readonly List<VinculoDeAnotacaoVO> vinculos = new List<VinculoDeAnotacaoVO>
        {
            OrdemDeCompra, RequisicaoDeCompra, NotaFiscalDeCompra, ContaAPagar, ContaAReceber, NotaFiscalDeSaida, OrdemDeServico
        };

        public int Id { get; }

        /// <summary>
        /// Display text only; Vinculo looks up by Id.
        /// </summary>
        public string Nome { get; }

        private VinculoDeAnotacaoVO(int id, string nome)
        {
            Id = id;
            Nome = nome;
        }

        /// <summary>
        /// Linear first-match search over vinculos: Vinculo(6) returns NotaFiscalDeSaida.
        /// </summary>
        public static VinculoDeAnotacaoVO Vinculo(int id)
        {
            return vinculos.FirstOrDefault(v => v.Id == id);
        }
    }
}
