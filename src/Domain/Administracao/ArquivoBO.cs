/*
 * Holds one stored file as a change-tracked business object: its contents as a byte array, its
 * name, extension, size and comments, and the ids of its folder, document type, user and origin.
 * Each setter compares the new value with the stored one and calls alterado with the matching
 * Propriedade member only when they differ, so assigning the same value again records nothing.
 * Clona builds a second instance from the current values, and Atualiza copies every data field
 * from an ArquivoDTO through the same setters.
 */
namespace Domain.Administracao
{
    using System;
    using DataTransfer.DTO;

    public class ArquivoBO : BasicBO
    {
        public string Nome
        {
            get { return nome; }
            set
            {
                // Ordinal comparison is case-sensitive, so "a" to "A" counts as a change, and null
                // to "" also counts because the two are not equal.
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                alterado(Propriedade.Nome);
            }
        }

        private string nome;

        public int? IdPasta
        {
            get { return idPasta; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so going from null to null raises
                // nothing, while null to 0 does.
                if (Nullable.Equals(idPasta, value))
                    return;
                idPasta = value;
                alterado(Propriedade.IdPasta);
            }
        }

        private int? idPasta;

        public int IdTipoDeDocumento
        {
            get { return idTipoDeDocumento; }
            set
            {
                if (idTipoDeDocumento == value)
                    return;
                idTipoDeDocumento = value;
                alterado(Propriedade.IdTipoDeDocumento);
            }
        }

        private int idTipoDeDocumento;

        public int Tamanho
        {
            get { return tamanho; }
            set
            {
                if (tamanho == value)
                    return;
                tamanho = value;
                alterado(Propriedade.Tamanho);
            }
        }

        private int tamanho;

        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value)
                    return;
                idUsuario = value;
                alterado(Propriedade.IdUsuario);
            }
        }

        private int idUsuario;

        public DateTime ArquivadoEm
        {
            get { return arquivadoEm; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a local and a UTC value
                // with the same ticks count as unchanged.
                if (DateTime.Equals(arquivadoEm, value))
                    return;
                arquivadoEm = value;
                alterado(Propriedade.ArquivadoEm);
            }
        }

        private DateTime arquivadoEm;

        public string Extensao
        {
            get { return extensao; }
            set
            {
                if (String.Equals(extensao, value, StringComparison.Ordinal))
                    return;
                extensao = value;
                alterado(Propriedade.Extensao);
            }
        }

        private string extensao;

        public string Comentarios
        {
            get { return comentarios; }
            set
            {
                if (String.Equals(comentarios, value, StringComparison.Ordinal))
                    return;
                comentarios = value;
                alterado(Propriedade.Comentarios);
            }
        }

        private string comentarios;

        public byte[] Dados
        {
            get { return dados; }
            set
            {
                // For arrays, Object.Equals compares references, not contents: assigning the same
                // array instance is ignored, but a new array with identical bytes is recorded as a
                // change.
                if (Object.Equals(dados, value))
                    return;
                dados = value;
                alterado(Propriedade.Dados);
            }
        }

        private byte[] dados;

        public string Origem
        {
            get { return origem; }
            set
            {
                if (String.Equals(origem, value, StringComparison.Ordinal))
                    return;
                origem = value;
                alterado(Propriedade.Origem);
            }
        }

        private string origem;

        public int? IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (Nullable.Equals(idOrigem, value))
                    return;
                idOrigem = value;
                alterado(Propriedade.IdOrigem);
            }
        }

        private int? idOrigem;

        /// <summary>
        /// The copy goes through the setters, so on the new instance alterado fires for each field
        /// declared here whose value differs from its default; for example, Tamanho 0 or a null
        /// Comentarios raises nothing. Dados is an array reference, so both objects share the same
        /// byte array.
        /// </summary>
        public ArquivoBO Clona()
        {
            return new ArquivoBO()
            {
                ArquivadoEm = this.ArquivadoEm,
                Comentarios = this.Comentarios,
                Dados = this.Dados,
                Extensao = this.Extensao,
                Id = this.Id,
                IdOrigem = this.IdOrigem,
                IdPasta = this.IdPasta,
                IdTipoDeDocumento = this.IdTipoDeDocumento,
                IdUsuario = this.IdUsuario,
                Nome = this.Nome,
                Origem = this.Origem,
                Repositorio = this.Repositorio,
                Tamanho = this.Tamanho
            };
        }

        /// <summary>
        /// Id and Repositorio stay as they are; only the data fields are taken from the DTO. Each
        /// assignment runs its setter, so only the fields that really differ are recorded as
        /// changed. A null arquivoDTO throws NullReferenceException at the first line.
        /// </summary>
        public void Atualiza(ArquivoDTO arquivoDTO)
        {
            this.ArquivadoEm = arquivoDTO.ArquivadoEm;
            this.Comentarios = arquivoDTO.Comentarios;
            this.Dados = arquivoDTO.Dados;
            this.Extensao = arquivoDTO.Extensao;
            this.IdOrigem = arquivoDTO.IdOrigem;
            this.IdPasta = arquivoDTO.IdPasta;
            this.IdTipoDeDocumento = arquivoDTO.IdTipoDeDocumento;
            this.IdUsuario = arquivoDTO.IdUsuario;
            this.Nome = arquivoDTO.Nome;
            this.Origem = arquivoDTO.Origem;
            this.Tamanho = arquivoDTO.Tamanho;
        }
    }
}
